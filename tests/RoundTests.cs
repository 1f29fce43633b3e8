/*
 * Checks a round from start-up to results through the scene harness: the saved game and its
 * repair, starting and steering a round, rooms generated as the player climbs, pause and exit, and
 * the rules that choose rooms. Rooms sorts the live rooms by height, so RoomIds lists them bottom
 * up as one comma-joined string that tests compare whole. Time passes only through Wait, Touch and
 * explicit EngineHost.Frame calls. Input is given as axes or touches, and axes are set back to 0
 * where a step should stop steering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moments;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RoundTests : SceneTest
{
    /// <summary>
    /// Sorted by y, so ids read from the bottom room up, and rooms already removed from the scene
    /// drop out.
    /// </summary>
    static LevelPartController[] Rooms() =>
        UnityEngine.Object.FindObjectsOfType<LevelPartController>().OrderBy(p => p.transform.position.y).ToArray();

    static string RoomIds() => string.Join(",", Rooms().Select(p => p.id));

    /// <summary>
    /// Reads a room's settings from the level controller's list, so a test can change them before
    /// Play generates the round.
    /// </summary>
    static LevelPartData Part(string id) => LevelController.instance._allLevelParts.GetById(id);

    static void Axes(float horizontal, float vertical)
    {
        EngineHost.SetAxis("Horizontal", horizontal);
        EngineHost.SetAxis("Vertical", vertical);
    }

    /// <summary>
    /// Presses at that screen point for one frame; tests end the touch with EngineHost.Release.
    /// </summary>
    static void Touch(float x, float y)
    {
        EngineHost.Touch(new Vector2(x, y));
        EngineHost.Frame();
    }

    [Fact]
    public void StartUpGivesANewGameAndTheMenu()
    {
        Load();
        // A fresh save starts with 99 coins and the four base rooms, in the stop state, with the
        // main menu and the collections badge showing.
        Assert.Equal(99, Data.totalCoins);
        Assert.Equal(new[] { "room1", "room2", "room3", "room4" }, Data.availableParts);
        Assert.Equal(MainGameController.STATE_STOP, MainGameController.state);
        Assert.Null(Player);
        foreach (string button in new[] { "Play", "Collections", "Achievements", "Settings", "Shop" })
            Assert.NotNull(Active("MainMenu." + button));
        Assert.NotNull(Active("MainMenu.CollectionsBadge"));
    }

    [Fact]
    public void SaveFileIsLoadedAndACorruptOneGivesANewGame()
    {
        Load();
        Data.totalCoins = 345;
        Data.AddLevelPart("special1");
        // Quitting writes the data, and the reload reads back 345 coins and special1.
        EngineHost.Quit();
        Reload();
        Assert.Equal(345, Data.totalCoins);
        Assert.Contains("special1", Data.availableParts);
        Assert.Null(Active("MainMenu.CollectionsBadge"));

        // A corrupt save with no cloud save behind it gives a new game, which saves again.
        EngineHost.Unload();
        // Deleting the cloud folder and overwriting the local save with text that does not parse
        // leaves nothing to load, so a new game comes back with 99 coins and 4 rooms.
        Directory.Delete(cloudPath, true);
        File.WriteAllText(Path.Combine(dataPath, "gameData.dat"), "not a save");
        Load();
        Assert.Equal(99, Data.totalCoins);
        Assert.Equal(4, Data.availableParts.Count);
        Assert.NotNull(Active("MainMenu.Play"));
        Click("MainMenu.Settings");
        // GiveGold adds 100000 to the 99. The reload reading 100099 shows that the new game was
        // saved over the corrupt file.
        Click("Settings.GiveGold");
        Reload();
        Assert.Equal(100099, Data.totalCoins);
    }

    [Fact]
    public void PlayStartsARound()
    {
        Load();
        // Starting a round resets the round's coins, 7 here, to 0. It builds start plus five rooms
        // 8 units apart from y 0 to 40, places the player at (0, 1), and has replay frames
        // recorded within 0.5 seconds.
        Data.coins = 7;
        Click("MainMenu.Play");
        Assert.Null(Active("MainMenu"));
        Assert.Equal(MainGameController.STATE_PLAY, MainGameController.state);
        Assert.Equal("start,room1,room2,room3,room4,special1", RoomIds());
        Assert.Equal(new[] { 0f, 8, 16, 24, 32, 40 }, Rooms().Select(p => p.transform.position.y));
        Assert.Equal(new Vector3(0, 1, 0), Player.transform.position);
        Assert.Equal(0, Data.coins);
        Assert.Equal("0", TextOf("Hud.Coins"));
        Assert.NotNull(Active("Hud.Tutorial"));
        Assert.Null(Active("Hud.NewRoomBubble"));
        Wait(0.5f);
        Assert.NotEmpty(Active("ReplayCamera").GetComponent<Recorder>().m_Frames);
    }

    [Fact]
    public void SteeringByKeysAndJoystick()
    {
        Load();
        Click("MainMenu.Play");
        Axes(-1, 1);
        Wait(0.5f);
        Vector3 p = Player.transform.position;
        Assert.True(p.x < -0.1f && p.y > 1.1f, "keys moved the player to " + p);
        Axes(0, 0);
        Assert.NotNull(Active("Hud.Tutorial"));

        // The first touch at (700, 400) places the joystick there. Moving the touch 150 pixels up
        // lifts the player over half a unit in 0.5 seconds, hides the tutorial and moves the knob
        // to the finger.
        Touch(700, 400);
        Assert.Equal(new Vector3(700, 400, 0), Active("Hud.JoystickContainer").transform.position);
        float y = Player.transform.position.y;
        Touch(700, 550);
        Wait(0.5f);
        Assert.Null(Active("Hud.Tutorial"));
        Assert.True(Player.transform.position.y > y + 0.5f, "the joystick did not lift the player");
        Assert.Equal(new Vector3(700, 550, 0), Active("Hud.JoystickKnob").transform.position);
        EngineHost.Release();
        Wait(0.1f);

        // A tap released at once brings the tutorial back, and it is gone again after 1.1 seconds.
        Touch(540, 1500);
        EngineHost.Release();
        EngineHost.Frame();
        Assert.NotNull(Active("Hud.Tutorial"));
        Wait(1.1f);
        Assert.Null(Active("Hud.Tutorial"));

        // The start room's floor holds the player up.
        Axes(0, -1);
        Wait(2);
        Assert.True(Player.transform.position.y > 0, "the player fell through the start room to " + Player.transform.position);
    }

    [Fact]
    public void ClimbingGeneratesAheadClosesAndRemovesBelow()
    {
        Load();
        Click("MainMenu.Play");
        Axes(0, 1);
        // At most 900 frames of climbing, until y passes 28. By then the start room is removed and
        // rooms reach y 80. The lowest remaining one, room1 at y 8, is closed with its closing
        // wall shown, while the room above stays open.
        for (int i = 0; i < 900 && Player.transform.position.y <= 28; i++) EngineHost.Frame();
        Assert.True(Player.alive);
        LevelPartController[] rooms = Rooms();
        Assert.Equal(new[] { 8f, 16, 24, 32, 40, 48, 56, 64, 72, 80 }, rooms.Select(p => p.transform.position.y));
        Assert.True(rooms[0].closed && rooms[0].closingParts[0].activeSelf);
        Assert.False(rooms[1].closed || rooms[1].closingParts[0].activeSelf);

        // Steering down stops on the closed room's closing wall (its top at y 16, 0.4 thick; the player's radius 0.3).
        Axes(0, -1);
        float lowest = Player.transform.position.y;
        for (int i = 0; i < 300; i++, lowest = Mathf.Min(lowest, Player.transform.position.y)) EngineHost.Frame();
        Assert.InRange(lowest, 16.49f, 16.51f);
        Assert.True(Player.alive);
    }

    [Fact]
    public void PauseResumeAndExitToTheMenu()
    {
        Load();
        Click("MainMenu.Play");
        Axes(0, 1);
        Wait(0.3f);
        // Pausing freezes the player for 0.5 seconds and Play resumes it. Exit clears the round:
        // no player, no rooms, time scale back to 1 and the stop state.
        Click("Hud.Pause");
        Assert.NotNull(Active("Pause"));
        Vector3 p = Player.transform.position;
        Wait(0.5f);
        Assert.Equal(p, Player.transform.position);

        Click("Pause.Play");
        Assert.Null(Active("Pause"));
        Wait(0.3f);
        Assert.True(Player.transform.position.y > p.y + 0.3f, "the round did not resume");

        Click("Hud.Pause");
        Click("Pause.Exit");
        Assert.Null(Active("Pause"));
        Assert.NotNull(Active("MainMenu"));
        Assert.NotNull(Active("MainMenu.CollectionsBadge"));
        Assert.Null(Player);
        Assert.Empty(Rooms());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(MainGameController.STATE_STOP, MainGameController.state);
    }

    [Fact]
    public void GameDataComparesRoomsThenCoins()
    {
        Load();
        GameData a = new GameData(), b = new GameData();
        // Rooms are compared first: a's 100 coins win only while both hold the same rooms, and one
        // extra room makes b greater despite fewer coins.
        Assert.Equal(0, GameData.Compare(a, b));
        a.totalCoins = 100;
        Assert.Equal(1, GameData.Compare(a, b));
        Assert.Equal(-1, GameData.Compare(b, a));
        b.AddLevelPart("room5");
        Assert.Equal(-1, GameData.Compare(a, b));
        Assert.Equal(1, GameData.Compare(b, a));
    }

    [Fact]
    public void GameDataRepairsItsListsAndCountsFamilyOnce()
    {
        Load();
        // checkAndPrepare fills a null or empty room list with the four base rooms and a null
        // family list with an empty one, but keeps a non-empty room list as it is. Adding granny
        // twice counts once.
        GameData data = new GameData { availableParts = null, savedFamily = null };
        data.checkAndPrepare();
        Assert.Equal(new[] { "room1", "room2", "room3", "room4" }, data.availableParts);
        Assert.Empty(data.savedFamily);
        data.availableParts = new List<string>();
        data.checkAndPrepare();
        Assert.Equal(4, data.availableParts.Count);
        data.availableParts = new List<string> { "room7" };
        data.checkAndPrepare();
        Assert.Equal(new[] { "room7" }, data.availableParts);

        data.AddFamilyMember("granny");
        data.AddFamilyMember("granny");
        data.AddFamilyMember("father");
        Assert.Equal(2, data.GetFamilyCount());
        Assert.True(data.IsFamilyMemberSaved("father"));
        Assert.False(data.IsFamilyMemberSaved("mother"));
    }

    [Fact]
    public void WeightedRandomizerFollowsTheWeights()
    {
        var weights = new Dictionary<string, int> { ["a"] = 1, ["b"] = 3, ["z"] = 0 };
        int a = 0;
        // "a" has weight 1 of 4, so about 1000 of the 4000 draws, and 850 to 1150 allows for
        // chance. Weight 0 is never drawn unless every weight is 0, and then one of the keys still
        // comes back.
        for (int i = 0; i < 4000; i++)
        {
            string key = WeightedRandomizer.From(weights).TakeOne();
            Assert.NotEqual("z", key);
            if (key == "a") a++;
        }
        Assert.InRange(a, 850, 1150);
        Assert.Equal("x", WeightedRandomizer.From(new Dictionary<string, int> { ["x"] = 5 }).TakeOne());
        Assert.Contains(WeightedRandomizer.From(new Dictionary<string, int> { ["x"] = 0, ["y"] = 0 }).TakeOne(), new[] { "x", "y" });
    }

    [Fact]
    public void LaterRoundsRespectMinLevelCountAndNeverRepeatARoom()
    {
        Load();
        Data.gameplays = 1;
        Data.availableParts = new List<string> { "room1", "room5" };
        Click("MainMenu.Play");
        // With only room1 and room5 unlocked, rooms alternate after start, so no room follows
        // itself.
        Assert.Equal("start,room1,room5,room1,room5,room1", RoomIds());
    }

    [Theory]
    [InlineData(9, "room1,room1,room1,room1,room1,room1,room1,room1,room1,room1")]
    [InlineData(10, "room1,room1,room1,room1,room1,room1,room1,room1,room5,room1")]
    public void DeepRoomsWaitForTenGameplays(int gameplays, string rooms)
    {
        Load();
        // room5 is set to a min level count of 9. With 9 gameplays only room1 can be chosen and it
        // fills every slot; with 10, room5 appears ninth from the bottom. One frame at y 29
        // generates the rooms ahead before they are listed.
        Part("room5").minLevelCount = 9;
        Data.gameplays = gameplays;
        Data.availableParts = new List<string> { "room1", "room5" };
        Click("MainMenu.Play");
        Player.transform.position = new Vector3(0, 29, 0);
        EngineHost.Frame();
        Assert.Equal(rooms, RoomIds());
    }

    [Fact]
    public void ANewlyUnlockedRoomComesFourthWithACountdown()
    {
        Load();
        Data.AddLevelPart("room5");
        Click("MainMenu.Play");
        // The newly added room5 goes fourth, ahead of room4, and the pending new-room id is
        // cleared as the round starts.
        Assert.Equal("start,room1,room2,room3,room5,room4", RoomIds());
        Assert.Null(Data.newLevelPartId);
        // The HUD reads "New room in N". A second of climbing must lower N by at least 10 and keep
        // it above 0, and the bubble is gone 3.5 seconds after the player is placed at y 27, below
        // room5 at y 32.
        int Distance() => int.Parse(TextOf("Hud.NewRoomText").Replace("New room in ", ""));
        int first = Distance();
        Axes(0, 1);
        Wait(1);
        Assert.InRange(Distance(), 1, first - 10);
        Axes(0, 0);
        Player.transform.position = new Vector3(0, 27, 0);
        Wait(3.5f);
        Assert.Null(Active("Hud.NewRoomBubble"));

        // A round restarted from up there, after a chest, shows the bubble of the next new room.
        Advertisement.ready = false;
        Data.totalCoins = 200;
        Axes(1, 0);
        Wait(2);
        Axes(0, 0);
        Click("Results.OpenChest");
        Click("OpenChest.Chest");
        Click("OpenChest.Ok");
        Assert.NotNull(Active("Hud.NewRoomBubble"));
        Assert.InRange(Distance(), 1, first);
    }

    [Fact]
    public void SceneDataChecksLogNoError()
    {
        // Console output is captured during loading and 1.1 seconds of frames, and the finally
        // block restores it even if loading throws. The log must contain "4 room8" and no
        // "Error:".
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Load();
            Wait(1.1f);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("4 room8", log.ToString());
        Assert.DoesNotContain("Error:", log.ToString());
    }
}
