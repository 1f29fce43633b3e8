/*
 * Drives the game's windows through a loaded scene and checks what they show and what the save
 * keeps. Each test presses buttons by name, lets frames or seconds of engine time pass, then reads
 * texts, active objects and the static game data. Reload brings the scene back from the same save
 * folder, so values checked after it were written to disk. Rounds are played by holding input axes
 * until the player crashes and the results appear. Ad readiness and ad result are set as fields on
 * Advertisement before the window that reads them is opened.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class WindowTests : SceneTest
{
    /// Flies up through the start room's three coins, then into the right wall's spikes; with no ad
    /// ready the results follow.
    static void CollectAndCrash(bool collect = true)
    {
        // Only tests that crash turn the ad off, so the shop's ad test keeps the ready ad the base
        // constructor sets.
        Advertisement.ready = false;
        // With collect false the player only moves right and the round earns no coins, so the
        // total stays as the test set it.
        if (collect)
        {
            EngineHost.SetAxis("Vertical", 1);
            Wait(1);
            EngineHost.SetAxis("Vertical", 0);
        }
        EngineHost.SetAxis("Horizontal", 1);
        Wait(2);
        // Both axes go back to zero so that held input does not carry into the results window or a
        // restarted round.
        EngineHost.SetAxis("Horizontal", 0);
    }

    /// The list's rows are clones of one prefab with the same name, so a row is pressed by its caption.
    static void ClickRow(string caption)
    {
        // Single throws when no row or more than one row has this caption, so a wrong caption
        // fails the test instead of pressing another row.
        Object.FindObjectsOfType<CollectionsWindowListElement>().Single(r => r.caption.text == caption).button.onClick.Invoke();
        EngineHost.Frame();
    }

    /// <summary>
    /// Throws when the object is not active, because Active returns null; it is only used where the
    /// image must be showing.
    /// </summary>
    static string SpriteOf(string name) => Active(name).GetComponent<Image>().sprite.name;

    /// The recorder reports the saved GIF on the next frame.
    static void AwaitReplay() => EngineHost.Frame();

    /// <summary>
    /// A fresh save holds 99 coins and the round collects 3, giving 102. Since 102 is at least 100,
    /// the chest button shows instead of Restart.
    /// </summary>
    [Fact]
    public void ResultsShowTheRoundAndAreSaved()
    {
        Load();
        Click("MainMenu.Play");
        CollectAndCrash();
        Assert.Equal("Final coins: 3\nTotal coins: 102\nNew high score!!!", TextOf("Results.Final"));
        Assert.NotNull(Active("Results.OpenChest"));
        Assert.Null(Active("Results.Restart"));
        // The tuple is read back after the reload, so the round's coins, the high score and the
        // play count must have been saved.
        Reload();
        Assert.Equal((102, 3, 1), (Data.totalCoins, Data.highScore, Data.gameplays));
    }

    [Fact]
    public void HighScoreOnlyWhenBeaten()
    {
        Load();
        // A high score equal to the round's 3 coins is not beaten, so the message line is missing
        // and the value stays 3.
        Data.highScore = 3;
        Click("MainMenu.Play");
        CollectAndCrash();
        Assert.Equal("Final coins: 3\nTotal coins: 102", TextOf("Results.Final"));
        Assert.Equal(3, Data.highScore);
    }

    /// <summary>
    /// 99 coins is one short of a chest, so Restart shows. Exactly 100 is enough for the chest.
    /// 1000 coins with every room unlocked leaves no room to win, so Restart shows again.
    /// </summary>
    [Theory]
    [InlineData(99, false, "Results.Restart")]
    [InlineData(100, false, "Results.OpenChest")]
    [InlineData(1000, true, "Results.Restart")]
    public void ChestButtonOnlyWithEnoughCoinsAndARoomLeft(int total, bool unlockAll, string shown)
    {
        Load();
        if (unlockAll)
        {
            Click("MainMenu.Settings");
            Click("Settings.UnlockAll");
            Click("Settings.Exit");
        }
        // Written after Load so it replaces the loaded value; the round collects nothing, so the
        // total is checked unchanged.
        Data.totalCoins = total;
        Click("MainMenu.Play");
        CollectAndCrash(false);
        Assert.Equal(total, Data.totalCoins);
        Assert.NotNull(Active(shown));
        Assert.Null(Active(shown == "Results.Restart" ? "Results.OpenChest" : "Results.Restart"));
    }

    [Fact]
    public void ShareSavesTheReplayThenPays()
    {
        Load();
        Click("MainMenu.Play");
        CollectAndCrash();
        // EngineHost.Click is used without a frame so the process window can be seen before the
        // replay is reported.
        Assert.True(EngineHost.Click("Results.Share"));
        Assert.Equal("Preparing the replay...", TextOf("Process.Text"));
        AwaitReplay();
        Assert.Null(Active("Process"));
        Assert.True(File.Exists(ReplayRecorder.instance.imagePath));
        Assert.Equal("Shared!", TextOf("Results.ShareText"));
        // Sharing pays 20 coins: 102 + 20 = 122.
        Assert.Equal(122, Data.totalCoins);
    }

    [Fact]
    public void SharePaysOnceARound()
    {
        Load();
        Click("MainMenu.Play");
        CollectAndCrash(false);
        Click("Results.Share");
        AwaitReplay();
        // A second press in the same round pays nothing, so the total stays at 99 + 20 = 119.
        Click("Results.Share");
        Assert.Equal(119, Data.totalCoins);

        // Restart was the button shown when the results opened with 99 coins. The test expects it
        // to still be there after the share raised the total to 119.
        Click("Results.Restart");
        CollectAndCrash(false);
        // A new round resets the share button, and sharing pays again: 119 + 20 = 139.
        Assert.Equal("Share replay", TextOf("Results.ShareText"));
        Assert.True(EngineHost.Click("Results.Share"));
        Assert.NotNull(Active("Process"));
        AwaitReplay();
        Assert.Equal(139, Data.totalCoins);
    }

    [Fact]
    public void AChestBuysTheNextRoomAndOkPlaysIt()
    {
        Load();
        Click("MainMenu.Play");
        CollectAndCrash();
        Click("Results.OpenChest");
        Assert.Equal("New room: room5!", TextOf("OpenChest.Reward"));
        Assert.Equal("room5_big", SpriteOf("OpenChest.Icon"));
        // The chest costs 100 coins: 102 - 100 = 2. The fresh save owns room1 to room4, so room5
        // is won.
        Assert.Equal(2, Data.totalCoins);
        Click("OpenChest.Chest");
        Assert.Null(Active("OpenChest.Cover"));
        Click("OpenChest.Ok");
        Assert.Null(Active("OpenChest"));
        // The new room must be placed at exactly y 32; the float is compared without tolerance.
        Assert.Contains(Object.FindObjectsOfType<LevelPartController>(), p => p.id == "room5" && p.transform.position.y == 32);
        Assert.NotNull(Active("Hud.NewRoomBubble"));
        Reload();
        Assert.Equal(2, Data.totalCoins);
        // The saved list keeps its order, with the won room appended last.
        Assert.Equal(new[] { "room1", "room2", "room3", "room4", "room5" }, Data.availableParts);
    }

    [Fact]
    public void CollectionsShowRowsAndUnlockTheFreeRoom()
    {
        Load();
        Click("MainMenu.Collections");
        var rows = Object.FindObjectsOfType<CollectionsWindowListElement>();
        // This also fixes the order of rows, so rows[0] below is the first collection.
        Assert.Equal(new[] { "First Collection", "Second Collection" }, rows.Select(r => r.caption.text));
        Assert.Equal(new[] { "room1_icon", "room2_icon", "room3_icon", "room4_icon", "locked_special" },
            rows[0].commonIcons.Append(rows[0].unlockIcon).Select(i => i.sprite.name));
        Assert.Equal(new[] { "locked_regular", "locked_special" }, new[] { rows[1].commonIcons[0], rows[1].unlockIcon }.Select(i => i.sprite.name));
        // Only the first collection has all its rooms found and a free unlock, so only its row
        // shows the notification.
        Assert.Equal(new[] { true, false }, rows.Select(r => r.notification.activeSelf));

        ClickRow("First Collection");
        Assert.Equal("Collection \"First Collection\"", TextOf("CollectionProfile.Caption"));
        Assert.Equal("All rooms found! Unlock the special room for free.", TextOf("CollectionProfile.Hint"));
        Assert.Equal("Free", TextOf("CollectionProfile.UnlockText"));
        Click("CollectionProfile.Unlock");
        Assert.Equal("New room: special1!", TextOf("OpenChest.Reward"));
        Assert.Equal("Collection complete, its special room is yours.", TextOf("CollectionProfile.Hint"));
        Assert.Null(Active("CollectionProfile.Unlock"));
        Assert.Equal("special1_icon", SpriteOf("CollectionProfile.Special"));
        // Unlocking clears the notification on the row that is still open.
        Assert.False(rows[0].notification.activeSelf);
        Reload();
        // The free unlock costs nothing: the save keeps the fresh 99 coins.
        Assert.Equal(99, Data.totalCoins);
        Assert.Contains("special1", Data.availableParts);
    }

    [Fact]
    public void DestroyedViewsNoLongerHearTheirEvents()
    {
        Load();
        Click("MainMenu.Collections");
        CollectionsWindowListElement row = Object.FindObjectsOfType<CollectionsWindowListElement>()[0];
        FamilyPanelListElement family = Object.FindObjectOfType<FamilyPanelListElement>();
        FlashController flash = Object.FindObjectOfType<FlashController>();
        IngameUiController hud = Object.FindObjectOfType<IngameUiController>();
        ClickRow("First Collection");
        CollectionProfileWindowController window = Object.FindObjectOfType<CollectionProfileWindowController>();
        // The caption is read before destruction, so a later refresh of the destroyed row would
        // show up as a change.
        string familyText = family.caption.text;
        foreach (Component view in new Component[] { row, window, family, flash, hud }) Object.Destroy(view.gameObject);
        // Object.Destroy takes effect only after the current frame, so a frame runs before the
        // events fire.
        EngineHost.Frame();
        // These calls change the data and fire the events the destroyed views would otherwise
        // show. Each view is then checked for its old state.
        Data.AddLevelPart("special1");
        Data.AddFamilyMember("granny");
        EventController.TriggerEvent(Events.CAMERA_FLASH);
        EventController.TriggerEvent(Events.SHOW_TUTORIAL_PANEL);
        Assert.Equal("locked_special", row.unlockIcon.sprite.name);
        Assert.Equal("locked_special", window.panel.unlockIcon.sprite.name);
        Assert.Equal("All rooms found! Unlock the special room for free.", window.hintText.text);
        Assert.Equal(familyText, family.caption.text);
        Assert.False(flash.flashGraphics.activeSelf);
        Assert.False(hud.tutorialPanel.activeSelf);
    }

    [Fact]
    public void PricedCollectionHintsAndNotEnoughCoins()
    {
        Load();
        Click("MainMenu.Collections");
        ClickRow("Second Collection");
        Assert.Equal("Find every room of this collection in chests, then unlock its special room.", TextOf("CollectionProfile.Hint"));
        Assert.Null(Active("CollectionProfile.Unlock"));
        Click("CollectionProfile.Exit");

        Click("MainMenu.Settings");
        Click("Settings.PrepareCollections");
        ClickRow("Second Collection");
        Assert.Equal("All rooms found! Unlock the special room for 500 coins.", TextOf("CollectionProfile.Hint"));
        Assert.Equal("500 coins", TextOf("CollectionProfile.UnlockText"));
        Click("CollectionProfile.Unlock");
        Assert.Equal("Not enough coins!", TextOf("CollectionProfile.NotEnoughCoins"));
        // Waiting 1.9 and then 0.2 seconds brackets the notice's lifetime at about two seconds.
        Wait(1.9f);
        Assert.NotNull(Active("CollectionProfile.NotEnoughCoins"));
        Wait(0.2f);
        Assert.Null(Active("CollectionProfile.NotEnoughCoins"));
        // The failed unlock takes no coins and grants no room.
        Assert.Equal(99, Data.totalCoins);
        Assert.DoesNotContain("special2", Data.availableParts);

        Click("Settings.GiveGold");
        Click("CollectionProfile.Unlock");
        Assert.Equal("New room: special2!", TextOf("OpenChest.Reward"));
        Reload();
        // Giving gold adds 100000 and the unlock takes 500: 99 + 100000 - 500 = 99599.
        Assert.Equal(99599, Data.totalCoins);
        Assert.Contains("special2", Data.availableParts);
    }

    [Fact]
    public void FamilyRowAndProfileShowTheSaved()
    {
        Load();
        Click("MainMenu.Play");
        // Moving the player onto the pickup and running a frame collects it. That saves one
        // member, and the profile shows it as Granny.
        Player.transform.position = Object.FindObjectOfType<FamilyMemberPickup>().transform.position;
        EngineHost.Frame();
        Click("Hud.Pause");
        Click("Pause.Exit");
        Click("MainMenu.Collections");
        Assert.Equal("Family saved: 1/4", TextOf("Collections.FamilyText"));
        Click("Collections.Family");
        // The same array serves as the expected values and the lookup keys. So each member's Name
        // text must equal its own key, and a missing one reads as null.
        Assert.Equal(new[] { "Granddaddy", "Granny", "Father", "Mother" },
            new[] { "Granddaddy", "Granny", "Father", "Mother" }.Select(m => TextOf("FamilyProfile." + m + ".Name")));
        Assert.NotNull(Active("FamilyProfile.Granny.Picture"));
        Assert.Null(Active("FamilyProfile.Mother.Picture"));
    }

    [Fact]
    public void ShopTextsAndTheAd()
    {
        Load();
        Click("MainMenu.Shop");
        Assert.Equal("Your coins: 99", TextOf("Shop.Coins"));
        Assert.Equal("Open a chest\n100 coins", TextOf("Shop.OpenChestText"));
        Assert.Equal("Watch an ad\n+50 coins", TextOf("Shop.WatchAdText"));
        Assert.Equal("500 coins\n", TextOf("Shop.BuySmallText"));
        Assert.Equal("2000 coins\n", TextOf("Shop.BuyBigText"));

        Click("Shop.WatchAd");
        // A finished ad pays 50: 99 + 50 = 149.
        Assert.Equal("Your coins: 149", TextOf("Shop.Coins"));
        Assert.Equal("Thank you! You got 50 coins.", TextOf("PurchaseComplete.Text"));
        Click("PurchaseComplete.Exit");

        // Set before the click, because the shop reads the result when the ad is shown.
        Advertisement.result = ShowResult.Failed;
        Click("Shop.WatchAd");
        Assert.Equal("Something went wrong, try again later.", TextOf("Shop.Notification"));
        Assert.Equal(149, Data.totalCoins);
        Assert.Null(Active("PurchaseComplete"));
    }

    [Fact]
    public void ShopChestNeedsCoinsThenARoom()
    {
        Load();
        Click("MainMenu.Shop");
        Click("Shop.OpenChest");
        Assert.Equal("Not enough coins!", TextOf("Shop.Notification"));
        Wait(1.9f);
        Assert.NotNull(Active("Shop.Notification"));
        Wait(0.2f);
        Assert.Null(Active("Shop.Notification"));

        Data.totalCoins = 100;
        // Exactly 100 coins is enough: the shop closes, room5 is won and 0 coins remain.
        Click("Shop.OpenChest");
        Assert.Null(Active("Shop"));
        Assert.Equal("New room: room5!", TextOf("OpenChest.Reward"));
        Assert.Equal(0, Data.totalCoins);

        Click("OpenChest.Exit");
        Click("MainMenu.Settings");
        Click("Settings.UnlockAll");
        Click("Settings.GiveGold");
        Click("MainMenu.Shop");
        Click("Shop.OpenChest");
        Assert.Equal("No chests left, every room is yours.", TextOf("Shop.Notification"));
        // With every room owned the chest is refused and the 100000 given coins stay untouched.
        Assert.Equal(100000, Data.totalCoins);
    }

    [Fact]
    public void PurchasesPayOnlyWhenTheStoreCompletesThem()
    {
        Load();
        Click("MainMenu.Shop");
        Click("Shop.BuySmall");
        // Pressing buy only starts the store; no coins are paid until the store completes the
        // purchase.
        Assert.Equal(99, Data.totalCoins);
        Assert.Null(Active("PurchaseComplete"));

        // ProcessPurchase is called directly, as the store would call it. An unknown product id
        // pays nothing and opens no window.
        PurchaseController.instance.ProcessPurchase(new PurchaseEventArgs(new Product("consumable")));
        Assert.Null(Active("PurchaseComplete"));
        PurchaseController.instance.ProcessPurchase(new PurchaseEventArgs(new Product(PurchaseController.kProductIDCoins2)));
        // The big pack pays 2000: 99 + 2000 = 2099. Its icon sprite is named after the product id.
        Assert.Equal("Your coins: 2099", TextOf("Shop.Coins"));
        Assert.Equal("Thank you! You got 2000 coins.", TextOf("PurchaseComplete.Text"));
        Assert.Equal(PurchaseController.kProductIDCoins2, SpriteOf("PurchaseComplete.Icon"));
    }

    [Fact]
    public void SettingsActionsAreSaved()
    {
        Load();
        Click("MainMenu.Settings");
        Click("Settings.UnlockAll");
        Reload();
        // Unlocking everything saves 10 rooms.
        Assert.Equal(10, Data.availableParts.Count);

        Click("MainMenu.Settings");
        Click("Settings.GiveGold");
        Reload();
        Assert.Equal(100099, Data.totalCoins);

        Click("MainMenu.Settings");
        Click("Settings.PrepareCollections");
        Reload();
        // Preparing collections leaves 8 rooms, fewer than the 10 before, so it sets the list
        // rather than adding to it.
        Assert.Equal(8, Data.availableParts.Count);
        Click("MainMenu.Collections");
        Assert.All(Object.FindObjectsOfType<CollectionsWindowListElement>(), r => Assert.True(r.notification.activeSelf));

        Click("MainMenu.Settings");
        Click("Settings.DeleteProgress");
        Reload();
        // Deleting progress restores the fresh save: 99 coins and room1 to room4.
        Assert.Equal(99, Data.totalCoins);
        Assert.Equal(new[] { "room1", "room2", "room3", "room4" }, Data.availableParts);
    }

    [Fact]
    public void StartUpTakesTheCloudSaveOnlyWhenItIsBetter()
    {
        Load();
        Click("MainMenu.Settings");
        Click("Settings.GiveGold");
        EngineHost.Unload();
        // Deleting the phone's save file leaves only the cloud copy to load from.
        File.Delete(Path.Combine(dataPath, "gameData.dat"));
        Load();
        // The start-up took the cloud save, so giving gold had written it there too.
        Assert.Equal(100099, Data.totalCoins);

        // The cloud keeps fewer rooms but more coins than the phone: the phone's save stays.
        string cloudFile = Directory.GetFiles(cloudPath).Single();
        // The cloud bytes holding 100099 coins and four rooms are kept before the next save
        // overwrites them.
        byte[] cloud = File.ReadAllBytes(cloudFile);
        // Set before UnlockAll, so the save that click writes holds 5 coins and 10 rooms.
        Data.totalCoins = 5;
        Click("MainMenu.Settings");
        Click("Settings.UnlockAll");
        EngineHost.Unload();
        // Putting the older cloud save back after unloading makes the next start-up compare it
        // with the phone's save.
        File.WriteAllBytes(cloudFile, cloud);
        Load();
        Assert.Equal(5, Data.totalCoins);
        Assert.Equal(10, Data.availableParts.Count);
    }
}
