/*
 * Builds the whole game world in code when the host loads the scene. Load passes Build to
 * EngineHost.LoadScene. Build makes placeholder sprites, then prefab templates under an inactive
 * parent, then the room, collection and shop data, the singleton objects, cameras, splatter and UI
 * windows, and last it hands the finished parts to the main game controller. The static fields
 * carry shared pieces between helpers, so the order of steps matters: blank must exist before any
 * Draw, and deathEffect and the enemy bullet before any player, mine or turret is built.
 */
using System.Collections.Generic;
using I2.Loc;
using Moments;
using SplatterSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds what the editor would have saved, the scene, its prefabs (kept under an inactive
/// object) and its assets, with the real classes, and wires every inspector field that the scripts
/// read. Art is blank placeholders. The UI is in screen pixels, each object placed from its parent's
/// centre; rooms are 8 units tall and 7 wide, their root at the bottom centre.
/// </summary>
public class MainScene
{
    /// <summary>
    /// Parent of every prefab template; it is made inactive in Build before any template is created
    /// under it.
    /// </summary>
    static Transform prefabs;
    /// <summary>
    /// blank goes on every drawn object and image, and the two locked sprites go on collection
    /// icons; Build makes them first because Draw and the list templates read them.
    /// </summary>
    static Sprite blank, lockedRegular, lockedSpecial;
    /// <summary>
    /// Template given to every DeathController built here, so it must be set before Player, Mine or
    /// Turret runs.
    /// </summary>
    static GameObject deathEffect;
    /// <summary>
    /// Enemy bullet template that each Turret fires and that the splatter object lists for
    /// preloading; the player's gun gets a separate hero bullet.
    /// </summary>
    static BulletController bullet;

    public static void Load()
    {
        // Passes Build as the method that creates the scene's objects; Load itself creates
        // nothing.
        EngineHost.LoadScene(Build);
    }

    static void Build()
    {
        blank = Art("blank");
        lockedRegular = Art("locked_regular");
        lockedSpecial = Art("locked_special");
        prefabs = Obj("Prefabs", null, 0, 0).transform;
        // Deactivated at once, so every object built under it is inactive in the hierarchy and
        // stays a template that only copies bring into play.
        prefabs.gameObject.SetActive(false);

        // Prefabs
        GameObject pickupEffect = Effect("PickupEffect");
        deathEffect = Effect("DeathEffect");
        GameObject lover = Obj("Lover", prefabs, 0, 0, "lover");
        Draw(lover);
        // heroBullet false, so BulletController kills the player on contact.
        bullet = Bullet("Bullet", false);
        // The hero bullet is only used by the player's gun, which Player builds.
        GameObject player = Player(Bullet("HeroBullet", true));
        // Row template for the collections list; it reads lockedRegular and lockedSpecial, which
        // are set above.
        GameObject listElement = ListElement();

        // Assets: collection 1 holds the four initial rooms, so it is ready to unlock on a new game
        // and its special room is free; chests unlock collection 2's rooms in unlockable order.
        LevelPartData[] rooms = new LevelPartData[10];
        // Indices 0 to 7 become room1 to room8, and 8 and 9 become special1 and special2; for
        // example, i = 5 gives room6 with weight 2 and difficulty 2, and i = 9 gives special2 with
        // weight 1 and difficulty 3.
        for (int i = 0; i < rooms.Length; i++)
        {
            LevelPartData data = rooms[i] = ScriptableObject.CreateInstance<LevelPartData>();
            data.name = data.id = i < 8 ? "room" + (i + 1) : "special" + (i - 7);
            data.icon = Art(data.id + "_icon");
            data.bigIcon = Art(data.id + "_big");
            data.levelGenerationWeight = i < 8 ? 2 : 1;
            // difficulty and minLevelCount get the same value: 1 for the first four rooms, 2 for
            // room5 to room8, 3 for both specials.
            data.difficulty = data.minLevelCount = i < 4 ? 1 : i < 8 ? 2 : 3;
            // The index also picks the layout in Room, so each asset's part matches its place in
            // this array.
            data.part = Room(data.id, i);
        }
        CollectionsContainer collections = ScriptableObject.CreateInstance<CollectionsContainer>();
        // rooms[..4] is indices 0 to 3 and rooms[4..8] is 4 to 7, so each collection has four
        // common rooms plus one special; collection 1 costs 0 and collection 2 costs 500.
        collections.collections = new List<CollectionData> {
            Collection("1", 0, rooms[8], rooms[..4]),
            Collection("2", 500, rooms[9], rooms[4..8])
        };
        ShopData shopData = ScriptableObject.CreateInstance<ShopData>();
        // The advert pays 50 coins and the two coin products 500 and 2000; each item's product id
        // also names its icon sprite.
        shopData.shopItems = new List<ShopItemData> {
            Item("advert", ShopItemData.TYPE_ADVERT, 50),
            Item(PurchaseController.kProductIDCoins1, ShopItemData.TYPE_COINS, 500),
            Item(PurchaseController.kProductIDCoins2, ShopItemData.TYPE_COINS, 2000)
        };

        // Scene
        Obj("EventController", null, 0, 0).AddComponent<EventController>();
        // With enableSplatter true, DeathController spawns a splatter on each death; lover is the
        // template copied in place of each LoverController placeholder.
        MainConfig config = Obj("MainConfig", null, 0, 0).AddComponent<MainConfig>();
        config.enableSplatter = true;
        config.pickupEffect = pickupEffect;
        config.lover = lover;
        config.collections = collections;
        config.shopData = shopData;
        Obj("SaveController", null, 0, 0).AddComponent<SaveController>();
        Obj("GooglePlayManager", null, 0, 0).AddComponent<GooglePlayManager>();
        Obj("PurchaseController", null, 0, 0).AddComponent<PurchaseController>();
        Obj("AdvertController", null, 0, 0).AddComponent<AdvertController>();
        Obj("ObjectFactory", null, 0, 0).AddComponent<ObjectFactory>();
        Obj("FPSDisplay", null, 0, 0).AddComponent<FPSDisplay>();

        MainGameController game = Obj("MainGameController", null, 0, 0).AddComponent<MainGameController>();
        LevelController level = Obj("LevelController", null, 0, 0).AddComponent<LevelController>();
        level.playerClass = player;
        level.mainGameController = game;
        // Index 10 falls to Room's default layout: a floor wall and three coins.
        level.LevelStart = Room("start", 10);
        level._allLevelParts = Parts(rooms);
        // The unlockable list holds room1 to room8 and leaves both specials out.
        level.unlockableLevelParts = Parts(rooms[..8]);
        level.initialLevelParts = Parts(rooms[..4]);
        level.simpleLevelPart = rooms[0].part;
        // Five parts: room1 to room4 and special1, which are exactly collection 1's rooms and its
        // special.
        level.firstGameplayParts = Parts(rooms[0], rooms[1], rooms[2], rooms[3], rooms[8]);
        // room1, room5, room3 and room7, in that order.
        level.cycleParts = Parts(rooms[0], rooms[4], rooms[2], rooms[6]);

        GameObject cam = Obj("MainCamera", null, 0, 0, "MainCamera");
        // y 4 is the middle of an 8-unit room whose root is at y 0; z -10 keeps the camera in
        // front of the plane where every object sits at z 0.
        cam.transform.position = new Vector3(0, 4, -10);
        Camera camera = cam.AddComponent<Camera>();
        CameraController cameraController = cam.AddComponent<CameraController>();
        cameraController.offsetY = 2;
        FlashController flash = cam.AddComponent<FlashController>();
        // The flash object is a child of the camera, so it moves with it; it stays hidden until
        // FlashController shows it.
        flash.flashGraphics = Obj("Flash", cam.transform, 0, 0);
        Draw(flash.flashGraphics);
        flash.flashGraphics.SetActive(false);
        cam.AddComponent<WireframeCamera>();

        GameObject replay = Obj("ReplayCamera", null, 0, 0);
        replay.transform.position = new Vector3(0, 4, -10);
        // 108 by 192 is the 1080 by 1920 canvas divided by ten, the same portrait ratio, rendered
        // into a texture rather than to the screen.
        replay.AddComponent<Camera>().targetTexture = new RenderTexture(108, 192, 24);
        replay.AddComponent<Recorder>();
        ReplayRecorder replayRecorder = replay.AddComponent<ReplayRecorder>();
        // The logo sits at (3, 1) in the world and is handed to the replay camera's controller.
        GameObject logo = Obj("GameLogo", null, 3, 1);
        Draw(logo);
        replay.AddComponent<ReplayCameraController>().gameLogo = logo;

        GameObject splatter = Obj("Splatter", null, 0, 0);
        SplatterSettings splatterSettings = ScriptableObject.CreateInstance<SplatterSettings>();
        // The manager and the branch share one settings asset, so a change to it reaches both.
        BitmapSplatterManager splatterManager = splatter.AddComponent<BitmapSplatterManager>();
        splatterManager.settings = splatterSettings;
        splatter.AddComponent<BitmapBranch>().settings = splatterSettings;
        // Lists ten copies of the enemy bullet for preloading.
        splatter.AddComponent<PoolPreload>().poolPreload = new[] { new PoolPreload.PoolPreloadItem { prefab = bullet.gameObject, quantity = 10 } };

        // UI
        Transform canvas = Ui("Canvas", null, 540, 960, 1080, 1920).transform;
        UiController ui = canvas.gameObject.AddComponent<UiController>();
        // The console object stays off the canvas; only its log text is on it, at y -900, 60
        // pixels above the bottom edge.
        Obj("DebugConsole", null, 0, 0).AddComponent<DebugController>().log = Txt("Debug.Log", canvas, 0, -900);

        IngameUiController hud = Ui("Hud", canvas, 0, 0, 1080, 1920).AddComponent<IngameUiController>();
        Transform t = hud.transform;
        // The coins text shows 0 until the scripts write the real count.
        ui.coinsText = Txt("Hud.Coins", t, 0, 860, "0");
        Btn("Hud.Pause", t, 440, 860).onClick.AddListener(game.pauseGame);
        // The tutorial text is filled from the localisation table at build time and stays hidden
        // until it is shown.
        hud.tutorialPanel = Txt("Hud.Tutorial", t, 0, 300, LocalizationManager.GetTranslation("Tutorial")).gameObject;
        hud.tutorialPanel.SetActive(false);
        // Centred at y -480 with height 960, the joystick area covers exactly the bottom half of
        // the screen, from -960 to 0.
        GameObject stick = Ui("Hud.Joystick", t, 0, -480, 1080, 960);
        stick.AddComponent<Touchable>();
        VirtualJoystickController joystick = stick.AddComponent<VirtualJoystickController>();
        // The 300-pixel container sits near the bottom of that area, and the 120-pixel knob starts
        // at its centre.
        joystick.joystickContainer = Img("Hud.JoystickContainer", stick.transform, 0, -180, 300, 300);
        joystick.joystick = Img("Hud.JoystickKnob", joystick.joystickContainer.transform, 0, 0, 120, 120);

        DialogBubbleController dialog = ui.dialogBubbleController = Ui("Hud.DialogBubble", t, 0, 200, 600, 150).AddComponent<DialogBubbleController>();
        // Both bubbles get the main camera, not the replay camera.
        dialog.mainCamera = camera;
        dialog.textField = Txt("Hud.DialogText", dialog.transform, 0, 0);
        NewRoomBubbleController newRoom = ui.newRoomBubbleController = Ui("Hud.NewRoomBubble", t, 0, 700, 600, 150).AddComponent<NewRoomBubbleController>();
        newRoom.mainCamera = camera;
        newRoom.textField = Txt("Hud.NewRoomText", newRoom.transform, 0, 0);

        MainMenuController menu = ui.mainMenuController = Window<MainMenuController>("MainMenu", canvas);
        // Column spaces buttons 160 pixels apart from the given top, here at 300, 140, -20, -180
        // and -340, and b[i] follows the order of the names.
        Button[] b = Column(menu.transform, "MainMenu.", 300, "Play", "Collections", "Achievements", "Settings", "Shop");
        menu.playButton = b[0];
        // Wired in the editor, as the HUD's pause button is: Play also leaves the menu.
        menu.playButton.onClick.AddListener(ui.HideMainMenu);
        menu.collectionsButton = b[1];
        // At (220, 40) from the button's centre, the badge lands at the upper right corner, inside
        // the 500 by 130 button's half-size of 250 by 65.
        menu.collectionsNotification = Badge("MainMenu.CollectionsBadge", b[1].transform, 220, 40);
        menu.achievementsButton = b[2];
        menu.settingsButton = b[3];
        menu.shopButton = b[4];

        PauseWindowController pause = ui.pauseWindowController = Window<PauseWindowController>("Pause", canvas);
        // b is reused for each window; the earlier buttons are already stored in their fields.
        b = Column(pause.transform, "Pause.", 100, "Play", "Exit");
        pause.playButton = b[0];
        pause.exitButton = b[1];
        // Leaving a paused round restores the time scale that pauseGame stopped.
        pause.exitButton.onClick.AddListener(game.unPauseGame);

        ReviveWindowController revive = ui.reviveWindowController = Window<ReviveWindowController>("Revive", canvas);
        revive.timerText = Txt("Revive.Timer", revive.transform, 0, 300);
        // Revive sits at y 0 and Skip at -160, below the timer at 300.
        b = Column(revive.transform, "Revive.", 0, "Revive", "Skip");
        revive.reviveButton = b[0];
        revive.skipButton = b[1];

        RestartWindowController results = ui.restartWindowController = Window<RestartWindowController>("Results", canvas);
        t = results.transform;
        results.finalResult = Txt("Results.Final", t, 0, 750);
        // The replay image is 270 by 480, a quarter of the canvas each way; its AnimatedRawImage
        // becomes the window's animationController.
        results.testRawImage = Ui("Results.Replay", t, 0, 350, 270, 480).AddComponent<RawImage>();
        results.animationController = results.testRawImage.gameObject.AddComponent<AnimatedRawImage>();
        // Restart is at -100, OpenChest at -260, Share at -420 and Exit at -580; the share
        // button's caption is its own child text.
        b = Column(t, "Results.", -100, "Restart", "OpenChest", "Share", "Exit");
        results.restartButton = b[0];
        results.openChestButton = b[1];
        results.shareButton = b[2];
        results.shareText = Label(b[2]);
        results.exitButton = b[3];
        results.collectionsNotification = Badge("Results.CollectionsBadge", b[3].transform, 220, 40);

        OpenChestWindowController chest = ui.openChestWindowController = Window<OpenChestWindowController>("OpenChest", canvas);
        t = chest.transform;
        chest.rewardText = Txt("OpenChest.Reward", t, 0, 600);
        chest.icon = Img("OpenChest.Icon", t, 0, 300, 300, 300);
        b = Column(t, "OpenChest.", 0, "Ok", "Exit");
        chest.okButton = b[0];
        chest.exitButton = b[1];
        // A full-screen cover made after the Ok and Exit buttons, so as a later sibling it draws
        // over them; the chest button is its child and hides along with it.
        chest.chestPanel = Img("OpenChest.Cover", t, 0, 0, 1080, 1920).gameObject;
        chest.chestButton = Btn("OpenChest.Chest", chest.chestPanel.transform, 0, 0);

        SettingsWindowController settings = ui.settingsWindowController = Window<SettingsWindowController>("Settings", canvas);
        // Eight buttons, from y 600 down to -520.
        b = Column(settings.transform, "Settings.", 600, "DeleteProgress", "GiveGold", "UnlockAll", "FirstPlay", "PrepareCollections", "OnlineLoad", "OnlineSave", "Exit");
        settings.deleteProgressButton = b[0];
        settings.giveGoldButton = b[1];
        settings.unlockAllButton = b[2];
        settings.fistPlayButton = b[3];
        settings.prepareCollectionsButton = b[4];
        settings.onlineLoadButton = b[5];
        settings.onlineSaveButton = b[6];
        settings.exitButton = b[7];

        CollectionsWindowController collectionsWindow = ui.collectionsWindowController = Window<CollectionsWindowController>("Collections", canvas);
        t = collectionsWindow.transform;
        GameObject list = Ui("Collections.List", t, 0, 250, 1000, 900);
        // The scroll rect's content is a same-sized child, and it is also the list controller's
        // container, so both point at one object.
        list.AddComponent<ScrollRect>().content = Ui("Collections.List.Content", list.transform, 0, 0, 1000, 900).GetComponent<RectTransform>();
        CollectionsListController listController = list.AddComponent<CollectionsListController>();
        listController.listContainer = list.GetComponent<ScrollRect>().content.gameObject;
        listController.listElementPrefab = listElement;
        Button familyButton = Btn("Collections.Family", t, 0, -400);
        // The family row is a component on the button itself, with that button and its own caption
        // wired in.
        FamilyPanelListElement familyRow = familyButton.gameObject.AddComponent<FamilyPanelListElement>();
        familyRow.button = familyButton;
        familyRow.caption = Label(familyButton);
        collectionsWindow.exitButton = Btn("Collections.Exit", t, 0, -700);

        ShopWindowController shop = ui.shopWindowController = Window<ShopWindowController>("Shop", canvas);
        t = shop.transform;
        shop.coinsQuantity = Txt("Shop.Coins", t, 0, 700);
        b = Column(t, "Shop.", 400, "OpenChest", "WatchAd", "BuySmall", "BuyBig", "Exit");
        shop.openChestButton = b[0];
        shop.openChestText = Label(b[0]);
        shop.watchAdButton = b[1];
        shop.watchAdText = Label(b[1]);
        shop.buySmallButton = b[2];
        shop.buySmallText = Label(b[2]);
        shop.buyBigButton = b[3];
        shop.buyBigText = Label(b[3]);
        shop.exitButton = b[4];
        Text notification = Txt("Shop.Notification", t, 0, -500);
        // The notification controller sits on the text object it is given, and the whole object is
        // hidden at start.
        shop.notification = notification.gameObject.AddComponent<ShopWindowNotificationController>();
        shop.notification.text = notification;
        notification.gameObject.SetActive(false);

        PurchaseCompleteWindowController purchase = ui.purchaseCompleteWindowController = Window<PurchaseCompleteWindowController>("PurchaseComplete", canvas);
        purchase.description = Txt("PurchaseComplete.Text", purchase.transform, 0, 500);
        purchase.icon = Img("PurchaseComplete.Icon", purchase.transform, 0, 200, 300, 300);
        purchase.exitButton = Btn("PurchaseComplete.Exit", purchase.transform, 0, -200);

        CollectionProfileWindowController profile = ui.collectionProfileWindowController = Window<CollectionProfileWindowController>("CollectionProfile", canvas);
        t = profile.transform;
        profile.captionText = Txt("CollectionProfile.Caption", t, 0, 750);
        profile.hintText = Txt("CollectionProfile.Hint", t, 0, 550);
        CollectionProfileCollectionPanel panel = profile.panel = Ui("CollectionProfile.Panel", t, 0, 250, 900, 250).AddComponent<CollectionProfileCollectionPanel>();
        panel.commonIcons = new List<Image>();
        // Icons fills commonIcons with four images and returns a fifth, the special one, which
        // becomes unlockIcon.
        panel.unlockIcon = Icons(panel.transform, "CollectionProfile", panel.commonIcons);
        panel.lockedRegular = lockedRegular;
        panel.lockedSpecial = lockedSpecial;
        b = Column(t, "CollectionProfile.", -100, "Unlock", "Exit");
        profile.unlockButton = b[0];
        profile.buttonHintText = Label(b[0]);
        profile.exitButton = b[1];
        // The text comes from the table now; the panel itself stays hidden.
        profile.notEnoughtCoinsPanel = Txt("CollectionProfile.NotEnoughCoins", t, 0, -500, LocalizationManager.GetTranslation("Shop.NoMoney")).gameObject;
        profile.notEnoughtCoinsPanel.SetActive(false);

        FamilyProfileWindowController familyProfile = ui.familyProfileWindowController = Window<FamilyProfileWindowController>("FamilyProfile", canvas);
        // The panels follow this array's order, so panels[0] to [3] are wired to grandDaddy,
        // granny, father and mother below; changing one order without the other mixes the panels
        // up.
        string[] members = { "Granddaddy", "Granny", "Father", "Mother" };
        FamilyMemberPanel[] panels = new FamilyMemberPanel[members.Length];
        for (int i = 0; i < members.Length; i++)
        {
            string name = "FamilyProfile." + members[i];
            // y = 600 - 250 * i stacks the panels at 600, 350, 100 and -150.
            panels[i] = Ui(name, familyProfile.transform, 0, 600 - 250 * i, 900, 200).AddComponent<FamilyMemberPanel>();
            panels[i].text = Txt(name + ".Name", panels[i].transform, -200, 0);
            // Each picture is a badge whose text is the FamilyMemberSaved translation instead of
            // the default.
            panels[i].image = Badge(name + ".Picture", panels[i].transform, 250, 0, LocalizationManager.GetTranslation("FamilyMemberSaved"));
        }
        familyProfile.grandDaddy = panels[0];
        familyProfile.granny = panels[1];
        familyProfile.father = panels[2];
        familyProfile.mother = panels[3];
        familyProfile.exitButton = Btn("FamilyProfile.Exit", familyProfile.transform, 0, -600);

        ProcessWindowController process = ui.processWindowController = Window<ProcessWindowController>("Process", canvas);
        // The process text is not kept in a field; only the Ok button is wired.
        Txt("Process.Text", process.transform, 0, 200, LocalizationManager.GetTranslation("Process.Text"));
        process.okButton = Btn("Process.Ok", process.transform, 0, -100);

        // At start the main menu shows and every other window is hidden.
        foreach (WindowController window in canvas.GetComponentsInChildren<WindowController>())
        {
            // This runs while every window is still active, because GetComponentsInChildren
            // without includeInactive passes over inactive objects; window == menu is true only
            // for the main menu.
            window.gameObject.SetActive(window == menu);
        }

        // The game controller is wired last, after every part it refers to exists.
        game.levelController = level;
        game.cameraController = cameraController;
        game.replayRecorder = replayRecorder;
        game.joystickController = joystick;
        game.splatterManager = splatterManager;
    }

    static GameObject Player(BulletController heroBullet)
    {
        // Player template: a dynamic body without gravity and a solid 0.3 circle, so walls stop it
        // rather than only reporting contact.
        GameObject go = Obj("Player", prefabs, 0, 0, "Player");
        Transform t = go.transform;
        Body(go, false);
        Circle(go, 0.3f, false);
        Draw(go);
        go.AddComponent<TrailRenderer>();
        PlayerController player = go.AddComponent<PlayerController>();
        player.touchSpeed = 0.05f;
        player.touchSpeedMax = 10;
        player.joystickSpeed = 200;
        player.keyboardSpeed = 10;
        // Both detectors are templates under prefabs, with radius 1.5 and 5, and collectHeroOnly
        // is false.
        player.proximityControllerClass = Detector("NearDetector", prefabs, 1.5f, false);
        player.farProximityControllerPrefab = Detector("FarDetector", prefabs, 5, false);

        // The buff objects: the sword sits where the aim (60 degrees off) points it at the target,
        // the gun on the side that the aim (180 degrees off) turns toward it.
        player.swordPrefab = Obj("Sword", t, 0.35f, 0.6f, "hero_weapon");
        // The sword is a kinematic trigger box 0.5 wide, so it reports overlaps without being
        // pushed.
        Body(player.swordPrefab, true);
        Box(player.swordPrefab, 0.5f, 0.5f, true);
        Draw(player.swordPrefab);
        // The gun reuses TurretController: its barrel is the gun object itself, its fire point
        // sits 0.5 to the left, and it fires the hero bullet at 600, twice the enemy turrets' 300.
        TurretController gun = Obj("Gun", t, -0.4f, 0).AddComponent<TurretController>();
        Draw(gun.gameObject);
        gun.barrel = gun.gameObject;
        gun.firePoint = Obj("FirePoint", gun.transform, -0.5f, 0);
        gun.bullet = heroBullet;
        gun.bulletSpeed = 600;
        gun.delay = 0.3f;
        gun.sequenceDelay = 1;
        player.gunPrefab = gun.gameObject;
        // The magnet is a 2.5-radius detector placed on the player itself, not a template under
        // prefabs.
        player.magnetPrefab = Detector("Magnet", t, 2.5f, false);
        player.invulnerabilityPrefab = Obj("Shield", t, 0, 0);
        Draw(player.invulnerabilityPrefab);
        // All four buff objects are children of the player and start inactive.
        foreach (GameObject buff in new[] { player.swordPrefab, player.gunPrefab, player.magnetPrefab, player.invulnerabilityPrefab })
        {
            buff.SetActive(false);
        }

        go.AddComponent<PlayerBuffsController>();
        go.AddComponent<DeathController>().deathEffect = deathEffect;
        FaceExpressionController face = go.AddComponent<FaceExpressionController>();
        face.faceRenderer = Draw(Obj("Face", t, 0, 0));
        // The face starts with the same sprite that regularSprite holds, so
        // SetExpression("regular") restores the starting look.
        face.faceRenderer.sprite = face.regularSprite = Art("face_regular");
        face.happySprite = Art("face_happy");
        face.weaponSprite = Art("face_weapon");
        face.afraidSprite = Art("face_afraid");
        return go;
    }

    /// <summary>
    /// One room, n its variation: every room has its trigger, spawn, splatter area, side walls, the
    /// closing wall at its top (inactive), spikes along both walls and coins; the rest differs.
    /// The first five (the first gameplay's rooms, n 0 to 3 and 8) keep the middle line safe.
    /// </summary>
    static GameObject Room(string id, int n)
    {
        // Each room's root sits at its bottom centre and is tagged level_part.
        GameObject root = Obj(id, prefabs, 0, 0, "level_part");
        Transform t = root.transform;
        // A 7 by 8 trigger shifted up by 4 covers x -3.5 to 3.5 and y 0 to 8 of the room.
        Box(root, 7, 8, true).offset = new Vector2(0, 4);
        LevelPartController part = root.AddComponent<LevelPartController>();
        part.id = id;
        part.loversToSpawn = new List<LoverController>();
        // The hero spawns at y 1, one unit above the bottom.
        Obj("HeroSpawn", t, 0, 1, "hero_spawn");
        Obj("SplatterArea", t, 0, 4).AddComponent<SplatterArea>();
        // The side walls are centred on the room's edges at x -3.5 and 3.5, 0.4 thick and the
        // room's full height.
        Block("wall", t, -3.5f, 4, 0.4f, 8, false);
        Block("wall", t, 3.5f, 4, 0.4f, 8, false);
        // The closing wall spans the top edge at y 8; it starts inactive and is listed in
        // closingParts.
        GameObject closing = Block("wall", t, 0, 8, 7, 0.4f, false);
        closing.SetActive(false);
        part.closingParts = new List<GameObject> { closing };
        // Spike strips at x -3 and 3, 0.5 wide, cover 2.75 to 3.25 on each side, just inside the
        // walls' inner faces at 3.3.
        Block("death", t, -3, 4, 0.5f, 8, true);
        Block("death", t, 3, 4, 0.5f, 8, true);

        // n picks the layout; positions are local to the root, so y runs from 0 at the bottom to 8
        // at the top.
        switch (n)
        {
            case 0:
                Coins(t, 0, 2, 3);
                Thing("pickup_sword", t, 0, 4.6f);
                // Turrets take their start angle in degrees; this one starts at 270.
                Turret(t, 1.1f, 6.5f, 270);
                break;
            case 1:
                Thing("pickup_gun", t, 0, 2);
                Coins(t, 0, 3, 3);
                Turret(t, -1.8f, 6, 90);
                break;
            case 2:
                Thing("magnet", t, 0, 1.8f);
                Coins(t, 1.5f, 3, 2);
                Coins(t, -1.5f, 4.6f, 2);
                Block("bounce_direction", t, 0, 6.5f, 1.2f, 0.4f, true);
                Thing("bounce_circle", t, 2.2f, 5.5f, 0.5f);
                Lover(part, 2.2f, 2.5f);
                Lover(part, -1.8f, 7);
                break;
            case 3:
                Coins(t, 0, 2, 4);
                Mine(t, 1.6f, 5);
                Lover(part, -1.8f, 6);
                break;
            case 4:
                Coins(t, 0, 1.5f, 1);
                // The two teleports are linked both ways, between (0, 2.5) and (1.8, 6).
                Teleport(Thing("teleport", t, 0, 2.5f), Thing("teleport", t, 1.8f, 6));
                Family(t, 1.8f, 7.2f, "granddaddy");
                Coins(t, -1, 4, 2);
                break;
            case 5:
                Family(t, 0, 2, "mother");
                Coins(t, -1.5f, 3, 3);
                // It starts at 180, midway between its 120 and 240 limits.
                TurretController sweeper = Turret(t, 0, 7.4f, 180);
                sweeper.rotate = true;
                sweeper.minAngle = 120;
                sweeper.maxAngle = 240;
                break;
            case 6:
                Family(t, 2, 2.5f, "father");
                Coins(t, 2, 3.3f, 2);
                // The death bars span x -2.5 to 0.5 at y 4 and x 0 to 3 at y 6.5.
                Block("death", t, -1, 4, 3, 0.4f, true);
                Block("death", t, 1.5f, 6.5f, 3, 0.4f, true);
                Coins(t, -1, 5.5f, 3);
                break;
            case 7:
                Coins(t, 0, 2, 2);
                Walker(t);
                Mine(t, 0, 6.2f);
                break;
            case 8:
                Thing("pickup_invulnerability", t, 0, 1.6f);
                // A 5-wide death bar at y 3.5 lies between the invulnerability pickup at 1.6 and
                // the family member at 4.6.
                Block("death", t, 0, 3.5f, 5, 0.3f, true);
                Family(t, 0, 4.6f, "granny");
                Thing("pickup_crown", t, 0, 5.6f);
                Coins(t, 0, 6.6f, 2);
                break;
            case 9:
                Turret(t, -2, 3, 270);
                Turret(t, 2, 5.5f, 90);
                Block("bounce_direction", t, -1.2f, 1.5f, 1.2f, 0.4f, true);
                Thing("bounce_circle", t, 0, 4.3f, 0.5f);
                Coins(t, 1, 2, 3);
                Lover(part, 1.5f, 7);
                Lover(part, -1.5f, 7);
                break;
            // Every n outside 0 to 9, such as the start room's 10, gets a floor wall at y 0 and
            // three coins.
            default:
                Block("wall", t, 0, 0, 7, 0.4f, false);
                Coins(t, 0, 3, 3);
                break;
        }
        return root;
    }

    /// <summary>
    /// Stacks count coins straight up, 0.8 apart with radius 0.2: Coins(t, 0, 2, 4) puts them at y
    /// 2, 2.8, 3.6 and 4.4, and a count of 0 places none.
    /// </summary>
    static void Coins(Transform room, float x, float y, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Thing("coin", room, x, y + 0.8f * i, 0.2f);
        }
    }

    static void Family(Transform room, float x, float y, string member)
    {
        // The id is stored exactly as given, in lower case here.
        Thing("pickup_family", room, x, y).AddComponent<FamilyMemberPickup>().familyMemberId = member;
    }

    static void Lover(LevelPartController part, float x, float y)
    {
        // Each place is a bare object with no sprite or collider, and it is added to
        // loversToSpawn.
        part.loversToSpawn.Add(Obj("LoverPlace", part.transform, x, y).AddComponent<LoverController>());
    }

    static void Teleport(GameObject a, GameObject b)
    {
        // Each pad targets the other, so the pair works in both directions.
        a.AddComponent<TeleportController>().target = b;
        b.AddComponent<TeleportController>().target = a;
    }

    static void Mine(Transform room, float x, float y)
    {
        GameObject mine = Thing("mine", room, x, y);
        // The blast detector is a child of the mine, radius 1.5, and collects the hero only.
        mine.AddComponent<MineController>().proximityDetector = Detector("Blast", mine.transform, 1.5f, true).GetComponent<ProximityDetector>();
        mine.AddComponent<DeathController>().deathEffect = deathEffect;
    }

    static TurretController Turret(Transform room, float x, float y, float angle)
    {
        GameObject go = Obj("turret", room, x, y, "turret");
        Draw(go);
        Box(go, 0.6f, 0.6f, true);
        go.AddComponent<DeathController>().deathEffect = deathEffect;
        TurretController turret = go.AddComponent<TurretController>();
        turret.barrel = Obj("Barrel", go.transform, 0, 0);
        // The fire point is a child of the barrel, 0.8 along its local y, so it turns with the
        // barrel.
        turret.firePoint = Obj("FirePoint", turret.barrel.transform, 0, 0.8f);
        turret.bullet = bullet;
        turret.bulletSpeed = 300;
        turret.initialAngle = angle;
        return turret;
    }

    /// <summary>
    /// A critter that walks across the room between two points, with spikes on its body.
    /// </summary>
    static void Walker(Transform room)
    {
        // The walker starts at (-2, 4), on the first of its two walk points.
        GameObject go = Obj("walker", room, -2, 4, "enemy");
        Body(go, false);
        Circle(go, 0.3f, false);
        Draw(go);
        go.AddComponent<CritterController>().isEnemy = true;
        WalkerController walker = go.AddComponent<WalkerController>();
        walker.walkForce = 40;
        // The walk points are children of the room, not of the walker, so they stay put while it
        // moves.
        walker.walkPoints = new List<GameObject> { Obj("WalkPoint", room, -2, 4), Obj("WalkPoint", room, 2, 4) };
        // The death trigger, radius 0.35, reaches a little past the walker's 0.3 solid circle.
        Thing("death", go.transform, 0, 0, 0.35f);
    }

    static BulletController Bullet(string name, bool hero)
    {
        GameObject go = Obj(name, prefabs, 0, 0, "bullet");
        Body(go, false);
        // The bullet's 0.1 circle is a trigger, so its hits arrive through OnTriggerEnter2D.
        Circle(go, 0.1f, true);
        Draw(go);
        BulletController controller = go.AddComponent<BulletController>();
        controller.heroBullet = hero;
        return controller;
    }

    static GameObject Detector(string name, Transform parent, float radius, bool heroOnly)
    {
        GameObject go = Obj(name, parent, 0, 0);
        Body(go, true);
        Circle(go, radius, true);
        go.AddComponent<ProximityDetector>().collectHeroOnly = heroOnly;
        return go;
    }

    static GameObject Effect(string name)
    {
        GameObject go = Obj(name, prefabs, 0, 0);
        Draw(go);
        go.AddComponent<Animator>().clipLength = 0.5f;
        go.AddComponent<SimpleEffectController>();
        return go;
    }

    static GameObject ListElement()
    {
        Button button = Btn("CollectionElement", prefabs, 0, 0);
        // Resized to 900 by 250 from Btn's default of 500 by 130.
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 250);
        CollectionsWindowListElement element = button.gameObject.AddComponent<CollectionsWindowListElement>();
        element.button = button;
        element.caption = Txt("CollectionElement.Caption", button.transform, 0, 80);
        element.commonIcons = new List<Image>();
        element.unlockIcon = Icons(button.transform, "CollectionElement", element.commonIcons);
        element.lockedRegular = lockedRegular;
        element.lockedSpecial = lockedSpecial;
        // At (420, 100) from the centre, the badge sits near the upper right of the 900 by 250
        // row.
        element.notification = Badge("CollectionElement.Badge", button.transform, 420, 100).gameObject;
        return button.gameObject;
    }

    static Image Icons(Transform parent, string prefix, List<Image> commons)
    {
        // Four common icons at x -320, -160, 0 and 160, 140 wide with 20-pixel gaps; the special
        // icon returned at the end continues the row at 320.
        for (int i = 0; i < 4; i++)
        {
            commons.Add(Img(prefix + ".Icon" + (i + 1), parent, -320 + 160 * i, -40, 140, 140));
        }
        return Img(prefix + ".Special", parent, 320, -40, 140, 140);
    }

    static LevelPartsContainer Parts(params LevelPartData[] parts)
    {
        LevelPartsContainer container = ScriptableObject.CreateInstance<LevelPartsContainer>();
        // The list is a copy of the array, so later changes to the array don't reach the
        // container.
        container.parts = new List<LevelPartData>(parts);
        return container;
    }

    static CollectionData Collection(string id, int price, LevelPartData special, LevelPartData[] commons)
    {
        CollectionData collection = ScriptableObject.CreateInstance<CollectionData>();
        collection.name = "Collection" + id;
        collection.collectionId = id;
        collection.unlockPrice = price;
        collection.unlockedPart = special;
        collection.commonParts = new List<LevelPartData>(commons);
        return collection;
    }

    static ShopItemData Item(string productId, string type, int coins)
    {
        ShopItemData item = ScriptableObject.CreateInstance<ShopItemData>();
        item.name = productId;
        item.productId = productId;
        item.type = type;
        item.rewardCoins = coins;
        item.icon = Art(productId);
        return item;
    }

    static Sprite Art(string name)
    {
        // A blank 4 by 4 texture with its pivot at the centre; only the name tells these sprites
        // apart.
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static GameObject Obj(string name, Transform parent, float x, float y, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        // Untagged by default, which is the tag Program's Show leaves out.
        go.tag = tag;
        // false keeps the position set next as an offset from the parent; a null parent makes the
        // object a scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static SpriteRenderer Draw(GameObject go)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = blank;
        return renderer;
    }

    static Rigidbody2D Body(GameObject go, bool kinematic)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        // Gravity scale 0, so a body moves only when something pushes or sets it.
        body.gravityScale = 0;
        body.isKinematic = kinematic;
        return body;
    }

    static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return collider;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        return collider;
    }

    /// <summary>
    /// A tagged room object with a sprite and a round trigger: coins, pickups, pads, teleports.
    /// </summary>
    static GameObject Thing(string tag, Transform room, float x, float y, float radius = 0.3f)
    {
        GameObject go = Obj(tag, room, x, y, tag);
        Draw(go);
        Circle(go, radius, true);
        return go;
    }

    static GameObject Block(string tag, Transform room, float x, float y, float width, float height, bool trigger)
    {
        GameObject go = Obj(tag, room, x, y, tag);
        Draw(go);
        Box(go, width, height, trigger);
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = Obj(name, parent, x, y);
        // The size is in canvas pixels.
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    static T Window<T>(string name, Transform canvas) where T : WindowController
    {
        // Every window fills the whole canvas.
        return Ui(name, canvas, 0, 0, 1080, 1920).AddComponent<T>();
    }

    static Button Btn(string name, Transform parent, float x, float y)
    {
        GameObject go = Ui(name, parent, x, y, 500, 130);
        go.AddComponent<Image>().sprite = blank;
        return go.AddComponent<Button>();
    }

    static Button[] Column(Transform window, string prefix, float top, params string[] names)
    {
        Button[] buttons = new Button[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // With a spacing of 160 and buttons 130 high, each gap is 30 pixels.
            buttons[i] = Btn(prefix + names[i], window, 0, top - 160 * i);
        }
        return buttons;
    }

    static Text Txt(string name, Transform parent, float x, float y, string text = "")
    {
        // Texts are 800 by 100 and start empty unless text is given.
        Text label = Ui(name, parent, x, y, 800, 100).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The caption on a button, named after it.
    /// </summary>
    static Text Label(Button button)
    {
        return Txt(button.name + "Text", button.transform, 0, 0);
    }

    static Image Img(string name, Transform parent, float x, float y, float width, float height)
    {
        Image image = Ui(name, parent, x, y, width, height).AddComponent<Image>();
        image.sprite = blank;
        return image;
    }

    /// <summary>
    /// A small picture with a word on it, shown and hidden by the scripts.
    /// </summary>
    static Image Badge(string name, Transform parent, float x, float y, string text = null)
    {
        Image image = Img(name, parent, x, y, 80, 80);
        // When no text is given, the badge shows the Badge.New translation.
        Txt(name + "Text", image.transform, 0, 0, text ?? LocalizationManager.GetTranslation("Badge.New"));
        return image;
    }
}
