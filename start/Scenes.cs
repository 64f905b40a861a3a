// The start: stands in for the Unity engine loading the game's scenes. No scene file exists, so each
// scene builder creates in code the objects and links the scripts look up, with blank art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Launcher
{
    /// <summary>
    /// Used both for the models each Characters call makes and for the unlock conditions list, so a
    /// character index means the same character in both.
    /// </summary>
    const int CharacterCount = 29;

    /// <summary>
    /// Prefab objects built once by Prefabs and shared by every scene builder. They outlive scene
    /// loads because their root is kept with DontDestroyOnLoad.
    /// </summary>
    static GameObject holder, fireBallGift, armorGift, fireBallFx, armorFx, characterTemplate, opponent, deathFx, rebornFx,
        spawnFx, flagParticle, scoreText, bushSet, coin, smallCoin, shield, speed, magnet, stash;
    static RuntimeAnimatorController menuController, fighterController, chestController;

    // Prefabs live under one inactive root kept across scenes, as assets do, so only their copies run.
    static void Prefabs()
    {
        // Each scene builder calls Prefabs, and only the first call builds; later loads reuse the
        // same prefabs and controllers.
        if (holder != null)
            return;
        holder = new GameObject("Prefabs");
        // Made inactive before any child is added, so every prefab below is created under an
        // inactive root.
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        Transform h = holder.transform;

        // Idle is the only looping fighter state. Attack carries AttackAnimBehaviour, which clears
        // isAttacking when the state exits, so the fighter can attack again.
        fighterController = new RuntimeAnimatorController().AddState("Idle", 1, true)
            .AddState("Attack", 0.5f, false, new AttackAnimBehaviour()).AddState("Spell", 0.8f, false, new SpellAnimBehaviour())
            .AddState("Death", 1, false, new DeathAnimBehaviour()).AddState("StrafeLeft", 0.5f, false).AddState("StrafeRight", 0.5f, false)
            .AddState("Victory1", 1.5f, false).AddState("Victory2", 1.5f, false).AddState("Victory3", 1.5f, false).AddState("Defeated", 1.5f, false);
        // The default state "1" is the first of the six looping states named "1" to "6" added
        // next.
        menuController = new RuntimeAnimatorController { defaultState = "1" };
        for (int i = 1; i <= 6; i++)
            menuController.AddState(i.ToString(), 1.5f, true);
        menuController.AddState("CharacterSelectedSpell", 1.5f, false, new CharacterSelectionSpellBehaviour());
        chestController = new RuntimeAnimatorController().AddState("ChestOpen", 1, false);

        // The two gift pickups are tagged SpellPowerUp and the cast fire ball Spell; all three
        // carry StashGiftSpell with their gift type. The armor effect is built separately as a
        // SphereArmor with a radius 3 trigger.
        fireBallGift = Spell("FireBallGift", StashGifts.FireBall, "SpellPowerUp");
        armorGift = Spell("SphereArmorGift", StashGifts.SphereArmor, "SpellPowerUp");
        fireBallFx = Spell("FireBall", StashGifts.FireBall, "Spell");
        SphereArmor armor = Add<SphereArmor>("SphereArmor", h);
        armor.innerSphere = Obj("InnerSphere", armor.transform);
        armor.innerParticle = Obj("InnerParticle", armor.transform);
        Sphere(armor.gameObject, 3);
        armorFx = armor.gameObject;

        // Menu character template with all 29 models and the menu controller; CharacterSelection
        // takes it as m.players.
        CurrentPlayer template = Add<CurrentPlayer>("Character", h);
        template.charactersParent = Characters(template.transform);
        template.controller = menuController;
        characterTemplate = template.gameObject;

        deathFx = Obj("DeathEffect", h);
        rebornFx = Obj("RebornEffect", h);
        spawnFx = Obj("SpawnEffect", h);
        flagParticle = Obj("FlagCaptureParticle", h);
        // Opponent prefab: a full fighter with its stats linked back to its controller.
        opponent = Fighter("Opponent", "Opponent", h, typeof(OpponentController));
        OpponentController oc = opponent.GetComponent<OpponentController>();
        oc.playerStats.opponentController = oc;
        // Sight child with a radius 8 trigger sphere, much wider than the sword box, reporting to
        // the same OpponentController.
        OpponentsEnter sight = Add<OpponentsEnter>("Sight", opponent.transform);
        sight.opponentController = oc;
        Sphere(sight.gameObject, 8);

        // ScoreTextAnimation.startMove reads this MeshRenderer's material to reset and fade its
        // alpha, so a material is given here.
        scoreText = Obj("ScoreText", h, typeof(MeshRenderer), typeof(TextMesh), typeof(ScoreTextAnimation));
        scoreText.GetComponent<MeshRenderer>().material = new Material();
        bushSet = Obj("BushSet", h, typeof(BushSet));
        Box(bushSet, new Vector3(4, 3, 4), true);
        // Three bushes at x = i - 1, that is -1, 0 and 1, inside the 4 by 3 by 4 trigger box, each
        // with its own material.
        for (int i = 0; i < 3; i++)
            At(Obj("Bush" + i, bushSet.transform, typeof(MeshRenderer), typeof(BushesAnimation), typeof(RandomColor)), i - 1, 0, 0)
                .GetComponent<MeshRenderer>().material = new Material();

        // The second argument names the coin's trigger child.
        coin = CoinPrefab("Coin", "coin");
        smallCoin = CoinPrefab("SmallCoin", "smallCoin");
        // Power-ups differ only in their type string; each gets a radius 2.5 trigger.
        shield = PowerUp("Shield", "shield");
        speed = PowerUp("Speed", "speed");
        magnet = PowerUp("Magnet", "magnet");
        // MagnetCollect is linked both ways with the magnet's PowerUps and starts inactive; its
        // radius 6 trigger reaches well past the pickup's own 2.5.
        MagnetCollect collect = Add<MagnetCollect>("MagnetCollect", magnet.transform);
        Sphere(collect.gameObject, 6);
        collect.powerUps = magnet.GetComponent<PowerUps>();
        collect.powerUps.magnetCollect = collect;
        Off(collect.gameObject);
        // The chest animates with the single-state ChestOpen controller and has a 2 by 2 by 2
        // trigger box.
        Stash chest = Add<Stash>("Stash", h, typeof(Animator));
        chest.chestAnimator = chest.GetComponent<Animator>();
        chest.chestAnimator.runtimeAnimatorController = chestController;
        chest.boxCollider = Box(chest.gameObject, new Vector3(2, 2, 2), true);
        stash = chest.gameObject;
    }

    static GameObject Spell(string name, StashGifts type, string tag)
    {
        // Needs holder set first, so it may only run inside Prefabs after holder exists.
        GameObject go = Obj(name, holder.transform);
        go.tag = tag;
        go.AddComponent<StashGiftSpell>().giftType = type;
        Sphere(go, 1);
        return go;
    }

    static GameObject CoinPrefab(string name, string trigger)
    {
        GameObject go = Obj(name, holder.transform);
        // Coin starts disabled; pickup goes through the child trigger tagged Bonus.
        go.AddComponent<Coin>().enabled = false;
        Obj(trigger, go.transform).tag = "Bonus";
        // GetChild(0) is the trigger child just made, the coin's only child.
        Sphere(go.transform.GetChild(0).gameObject, 0.5f);
        return go;
    }

    static GameObject PowerUp(string name, string type)
    {
        PowerUps p = Add<PowerUps>(name, holder.transform);
        p.type = type;
        p.collider = Sphere(p.gameObject, 2.5f);
        return p.gameObject;
    }

    // The 29 character models, inactive until one is picked (PlayerSoundManager names indices 0-28).
    static Transform Characters(Transform parent)
    {
        // All 29 models start inactive.
        Transform p = Obj("Characters", parent).transform;
        for (int i = 0; i < CharacterCount; i++)
            Off(Obj("Character" + i, p, typeof(SkinnedMeshRenderer)));
        return p;
    }

    // A fighter as PlayerController and OpponentController both expect it (their fields share names):
    // body, sword, a tornado live only during a power attack, name label, power-up parent, characters.
    static GameObject Fighter(string name, string tag, Transform parent, Type controller)
    {
        // The kinematic Rigidbody with a solid 1 by 2 by 1 box centred one unit up puts the body
        // from y 0 to y 2.
        GameObject go = Obj(name, parent, typeof(Rigidbody), typeof(AudioSource), typeof(PlayerStats), typeof(PlayerSoundManager), controller);
        go.tag = tag;
        go.GetComponent<Rigidbody>().isKinematic = true;
        Box(go, new Vector3(1, 2, 1), false).center = Vector3.up;
        PlayerStats stats = go.GetComponent<PlayerStats>();
        // A wide box ahead stands in for the sweep of the sword's swing.
        GameObject sword = At(Obj("Sword", go.transform, typeof(MeshRenderer)), 0, 1, 1);
        sword.tag = "Sword";
        sword.GetComponent<MeshRenderer>().material = new Material();
        Box(sword, new Vector3(2.4f, 1, 2.4f), true);
        stats.sword = sword.AddComponent<Sword>();
        // The tornado is a radius 4 trigger at y 1 with its own Sword, tagged Tornado. It is
        // reached as stats.tornadoSword and stays inactive while its PowerAttackEffect parent is
        // off.
        GameObject powerAttack = Obj("PowerAttackEffect", go.transform);
        GameObject tornado = At(Obj("Tornado", powerAttack.transform), 0, 1, 0);
        tornado.tag = "Tornado";
        Sphere(tornado, 4);
        stats.tornadoSword = tornado.AddComponent<Sword>();
        Off(powerAttack);
        PlayerSoundManager sounds = go.GetComponent<PlayerSoundManager>();
        sounds.playerAudioSource = go.GetComponent<AudioSource>();
        // Two blank clips for each voice and event.
        sounds.maleAttackClips = Clips(2);
        sounds.femaleAttackClips = Clips(2);
        sounds.maleDeathClips = Clips(2);
        sounds.femaleDeathClips = Clips(2);
        // dynamic binds these assignments by field name at run time, because the two controller
        // types are set alike here without a shared type. A field missing from either one throws a
        // RuntimeBinderException only when Fighter builds that controller.
        dynamic c = go.GetComponent(controller);
        c.playerStats = stats;
        c.playerSoundManager = sounds;
        c.swordCollider = sword.GetComponent<BoxCollider>();
        c.powerAttackEffect = powerAttack;
        // The name label floats at y 2.5, above the 2-unit body.
        c.nameText = At(Obj("Name", go.transform, typeof(MeshRenderer), typeof(TextMesh), typeof(PlayerNameLookAtMainCam)), 0, 2.5f, 0).GetComponent<TextMesh>();
        c.powerUpsParent = Obj("PowerUps", go.transform).transform;
        c.charactersParent = Characters(go.transform);
        c.controller = fighterController;
        c.avatar = new Avatar();
        // Every fighter references the same death and reborn effect prefabs.
        c.deathEffect = deathFx;
        c.rebornEffect = rebornFx;
        return go;
    }

    static GameObject CameraObj(string name, float x, float y, float z)
    {
        GameObject cam = At(Obj(name, null, typeof(Camera)), x, y, z);
        // Only objects made here are tagged MainCamera; GameScene's PlayerCam is made with Obj and
        // gets no tag.
        cam.tag = "MainCamera";
        return cam;
    }

    static void MainMenu()
    {
        // Prefabs comes first because GameResources below is filled with prefab objects.
        Prefabs();
        Transform statics = Obj("Statics", null, typeof(StaticsParent)).transform;
        Obj("GameConstants", statics, typeof(GameConstants));
        AdsManager ads = Add<AdsManager>("AdsManager", statics);
        ads.androidAppID = ads.iosAppID = "app-id";
        ads.androidBannerID = ads.iosBannerID = "banner-id";
        ads.androidInterstitialID = ads.iosInterstitialID = "interstitial-id";
        ads.androidRewardedAdID = ads.iosRewardedAdID = "rewarded-id";
        Obj("AnalyticsManager", statics, typeof(AnalyticsManager));
        Obj("CloudMessagingManager", statics, typeof(CloudMessagingManager));
        SoundManager sounds = Add<SoundManager>("SoundManager", statics);
        // Five sources, one per Sound value, because PlaySound indexes this array by (int)sound;
        // Teleport is index 4.
        sounds.soundSources = new AudioSource[5];
        for (int i = 0; i < 5; i++)
            (sounds.soundSources[i] = sounds.gameObject.AddComponent<AudioSource>()).clip = new AudioClip();
        Obj("GameServicesManager", statics, typeof(GameServicesManager));
        GameResources res = Add<GameResources>("GameResources", statics);
        // Gift pickups go to fireBall and sphereArmor, cast effects to FireBallEffect and
        // sphereArmorEffect.
        res.fireBall = fireBallGift;
        res.sphereArmor = armorGift;
        res.FireBallEffect = fireBallFx;
        res.sphereArmorEffect = armorFx;
        res.fireBallImage = new Sprite();
        res.sphereArmorImage = new Sprite();
        res.playerVisibleMat = new Material();
        res.playerTransparentMat = new Material();
        res.playerInvisibleMat = new Material();
        res.plantsInvisibleMat = new Material();
        // The doors' image covers the screen (its parent has no RectTransform); the doors slide by their width.
        SceneTransection doors = Add<SceneTransection>("SceneTransection", statics);
        doors.partsParent = ImageObj("Doors", doors.transform);
        doors.leftDoor = UI("LeftDoor", doors.partsParent.transform);
        doors.RightDoor = UI("RightDoor", doors.partsParent.transform);
        // Both doors become 960 by 1080, replacing the 160 by 60 that UI gave them.
        doors.leftDoor.sizeDelta = doors.RightDoor.sizeDelta = new Vector2(960, 1080);
        doors.doorCenter = Obj("DoorCenter", doors.partsParent.transform);

        CameraObj("MainCamera", 0, 1, -10);
        Obj("EventSystem", null, typeof(EventSystem));
        // The character stands in front of the camera, so a tap at the screen's centre hits it.
        CurrentPlayer character = Add<CurrentPlayer>("Character", null, typeof(BoxCollider));
        // A box centred at y 1 with height 2 spans y 0 to 2 at the origin, on the camera's line at
        // (0, 1, -10).
        character.GetComponent<BoxCollider>().center = Vector3.up;
        character.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        character.charactersParent = Characters(character.transform);
        character.controller = menuController;

        MainMenuManager m = UI("Canvas", null).gameObject.AddComponent<MainMenuManager>();
        m.gameObject.AddComponent<Canvas>();
        m.canvasScaler = m.gameObject.AddComponent<CanvasScaler>();
        m.player = character.gameObject;
        // The menu sits left of the centre, so no UI covers the character.
        Transform ui = UI("Panel", m.transform, -700, 0);
        m.nameField = ImageObj("NameField", ui).gameObject.AddComponent<InputField>();
        // Launcher's type command raises onEndEdit, which reaches NameChanged through this
        // listener.
        m.nameField.onEndEdit.AddListener(text => m.NameChanged());
        ButtonObj("PlayButton", ui, m.PlayButtonPressed);
        // The mute button's own image shows the state, swapped between soundOfImage and
        // soundOnImage.
        m.muteConditionImage = ButtonObj("MuteButton", ui, m.MuteButtonPressed).GetComponent<Image>();
        m.soundOfImage = new Sprite();
        m.soundOnImage = new Sprite();
        m.leaderboardButton = ButtonObj("LeaderboardButton", ui, m.LeaderboardButtonPressed).gameObject;
        m.timeParentTransform = UI("TimePanel", ui);
        m.roundtime = TextObj("RoundTime", m.timeParentTransform);
        m.incRoundTimeButton = ButtonObj("TimeUpButton", m.timeParentTransform, m.IncreaseRoundTime).gameObject;
        m.decRoundTimeButton = ButtonObj("TimeDownButton", m.timeParentTransform, m.DecreaseRoundTime).gameObject;
        // Slots as ActivateGameModeButton uses them; each GameModeButton wires its own Button.
        (GameModes mode, string name, string label)[] modes =
            { (GameModes.CaptureFlag, "CaptureFlag", "Capture The Flag"), (GameModes.Normal, "Normal", "Normal"), (GameModes.BattleRoyal, "BattleRoyale", "Battle Royale") };
        m.gameModeImageArray = new Image[3];
        m.gameModeTextArray = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            // Buttons sit at y 0, 100 and 200 in the panel; each image and text lands at the same
            // index as its mode.
            GameModeButton b = At(ButtonObj(modes[i].name + "Button", ui, null).gameObject, 0, 100 * i, 0).AddComponent<GameModeButton>();
            b.mainMenuManager = m;
            b.currGameMode = modes[i].mode;
            m.gameModeImageArray[i] = ImageObj(modes[i].name + "Image", b.transform);
            m.gameModeTextArray[i] = TextObj(modes[i].name + "Text", b.transform, modes[i].label);
        }
    }

    static void CharacterSelection()
    {
        Prefabs();
        // A closer camera than the menu's, at z -3.
        CameraObj("MainCamera", 0, 1, -3);
        CharacterSelectionManager m = Add<CharacterSelectionManager>("CharacterSelectManager", null);
        // Every unlock kind in turn; the later rounds ask for more.
        CharacterUnlockConditions[] kinds = { CharacterUnlockConditions.NONE, CharacterUnlockConditions.KANJI, CharacterUnlockConditions.TOTALKILL,
            CharacterUnlockConditions.TOTALKILLINROUND, CharacterUnlockConditions.RATE, CharacterUnlockConditions.WATCHAD, CharacterUnlockConditions.INAPP };
        m.unlockConditionAsset = ScriptableObject.CreateInstance<CharacterUnlockCondition>();
        m.unlockConditionAsset.characterUnlockConditions = new List<CharacterUnlockCondition.SingleCharacterUnlockCondition>();
        // One condition per character, kinds repeating every 7 with counts growing each round: i =
        // 9 gives kinds[2], TOTALKILL, and multiplier 9 / 7 + 1 = 2, so 1000 kanji, 10 kills, 4
        // kills in a round. i = 28 gives NONE with multiplier 5.
        for (int i = 0; i < CharacterCount; i++)
            m.unlockConditionAsset.characterUnlockConditions.Add(new CharacterUnlockCondition.SingleCharacterUnlockCondition
            {
                unlockCondition = kinds[i % kinds.Length],
                totalKanjiCount = 500 * (i / kinds.Length + 1),
                totalKillCount = 5 * (i / kinds.Length + 1),
                totalKillInRoundCount = 2 * (i / kinds.Length + 1)
            });
        // The prefab template, not a live object; only copies of it run.
        m.players = characterTemplate;
        // The selection effect starts inactive.
        m.selectedCharacterEffect = Off(Obj("SelectedCharacterEffect", null));
        m.check = new Sprite();
        m.select = new Sprite();
        m.death = new Sprite();
        m.watchAd = new Sprite();
        m.rateUs = new Sprite();
        m.kanji = new Sprite();
        Transform ui = UI("Canvas", null).gameObject.AddComponent<Canvas>().transform;
        m.nextButton = ButtonObj("NextButton", ui, m.NextButtonPressed).gameObject;
        m.prevButton = ButtonObj("PrevButton", ui, m.PrevButtonPressed).gameObject;
        m.backButton = ButtonObj("BackButton", ui, m.BackButtonPressed).gameObject;
        // The select button's image and text are kept to reflect the shown character's unlock
        // state.
        Button select = ButtonObj("SelectButton", ui, m.SelectButtonPressed);
        m.selectButtonConditionalImage = select.GetComponent<Image>();
        m.unlockButtonText = TextObj("SelectText", select.transform);
        m.totalKanjiText = TextObj("GemsText", ui);
        m.rateUsPanel = UI("RateUsPanel", ui).gameObject;
        // The rate panel holds its confirm and close buttons.
        ButtonObj("RateUsButton", m.rateUsPanel.transform, m.RateUsConfirmed);
        ButtonObj("RateUsCloseButton", m.rateUsPanel.transform, m.RateUsClosed);
    }

    static void GameScene()
    {
        Prefabs();
        // The round UI comes first: its Start hides the countdown that GameManager.Start then shows.
        InGameUIManager ui = UI("Canvas", null).gameObject.AddComponent<InGameUIManager>();
        ui.gameObject.AddComponent<Canvas>();
        Transform c = ui.transform;
        VirtualJoystick joystick = UI("Joystick", c).gameObject.AddComponent<VirtualJoystick>();
        // VirtualJoystick divides a drag by half the width, 150 here: a pointer 75 units right of
        // its press gives InputDirection (0.5, 0, 0), and 150 or more reaches full length 1.
        joystick.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        ButtonObj("AttackButton", c, ui.AttackButtonPressed);
        ui.teleportButton = ButtonObj("TeleportButton", c, ui.TeleportButtonPressed);
        // The teleport image is the button's own.
        ui.teleportImage = ui.teleportButton.GetComponent<Image>();
        // The rage bar is the power attack button, pressable once full (UpdateFillBar).
        ui.powerAttackButton = ButtonObj("PowerAttackButton", c, ui.PowerAttackButtonPressed);
        ui.rageFillBar = ui.powerAttackButton.GetComponent<Image>();
        ui.stashGiftButton = ButtonObj("GiftButton", c, ui.PlayerUsedStashGift).gameObject;
        ui.changeCamButton = ButtonObj("CamButton", c, ui.CamButtonPressed).gameObject;
        ButtonObj("PauseButton", c, ui.PauseButtonPressed);
        ui.pausePanel = UI("PausePanel", c).gameObject;
        // Mute, quit and restart sit inside the pause panel.
        ui.muteConditionImage = ButtonObj("MuteButton", ui.pausePanel.transform, ui.MuteButtonPressed).GetComponent<Image>();
        ButtonObj("QuitButton", ui.pausePanel.transform, ui.QuitButtonPressed);
        ButtonObj("RestartButton", ui.pausePanel.transform, ui.RestartButtonPressed);
        ui.soundOfImage = new Sprite();
        ui.soundOnImage = new Sprite();
        ui.roundCountDownText = TextObj("RoundTimeText", c);
        // The income text starts inactive.
        ui.incomeTextGO = Off(TextObj("IncomeText", c).gameObject);
        ui.gameStartingCooldown = TextObj("CountdownText", c);
        ui.playerRespawnCooldown = TextObj("RespawnText", c);
        ui.baseFlagCapturedInfo = TextObj("FlagWarningText", c);
        ui.playerCurrentRankInfo = TextObj("RankText", c).gameObject;
        // AlertTime and LiveText sit inside panels that start inactive.
        ui.alertTime = TextObj("AlertTime", Off(UI("AlertPanel", c).gameObject).transform);
        ui.liveText = TextObj("LiveText", Off(UI("LivePanel", c).gameObject).transform);
        ui.teamParent = UI("TeamPanel", c).gameObject;
        // Slider, then a text for each team.
        ui.teamSlider = Add<Slider>("TeamSlider", ui.teamParent.transform);
        ui.team1Text = TextObj("Team1Text", ui.teamParent.transform);
        ui.team2Text = TextObj("Team2Text", ui.teamParent.transform);
        Transform flags = UI("FlagCapturePanel", c);
        ui.flagCaptureParent = flags.gameObject;
        ui.team1FlagCaptureText = TextObj("Team1FlagText", flags);
        ui.team2FlagCaptureText = TextObj("Team2FlagText", flags);
        ui.team1FlagCaptureImage = ImageObj("Team1FlagImage", flags);
        ui.team2FlagCaptureImage = ImageObj("Team2FlagImage", flags);
        // Indicators in team order, team 1 first.
        ui.teamFlagIndicators = new List<GameObject> { ImageObj("Team1FlagIndicator", flags).gameObject, ImageObj("Team2FlagIndicator", flags).gameObject };
        ui.LeaderboardPanelGameObject = UI("LeaderboardPanel", c).gameObject;
        ui.singleLbItem = new List<InGameLBItem>();
        // Five leaderboard rows, each with its own background image and rank, name and score
        // texts.
        for (int i = 0; i < 5; i++)
        {
            InGameLBItem row = ImageObj("Row" + i, ui.LeaderboardPanelGameObject.transform).gameObject.AddComponent<InGameLBItem>();
            row.itemBg = row.GetComponent<Image>();
            row.rankText = TextObj("Rank" + i, row.transform);
            row.nameText = TextObj("Name" + i, row.transform);
            row.scoreText = TextObj("Score" + i, row.transform);
            row.defaultBg = new Sprite();
            row.playerBg = new Sprite();
            ui.singleLbItem.Add(row);
        }

        // End of round: an info panel per mode (a press passes it), then the results.
        CongratulationsInfo congrats = ButtonObj("CongratsPanel", c, null).gameObject.AddComponent<CongratulationsInfo>();
        // The listener is added after the component exists, since PanelPressed belongs to it;
        // ButtonObj got null for that reason.
        congrats.GetComponent<Button>().onClick.AddListener(congrats.PanelPressed);
        congrats.infoText = TextObj("CongratsText", congrats.transform);
        congrats.inGameUIManager = ui;
        ImageObj("Rays", congrats.transform).gameObject.AddComponent<UIRotate>();
        ui.congratulationsPanel = congrats;
        BattleRoyalLostInfo lost = ButtonObj("LostPanel", c, null).gameObject.AddComponent<BattleRoyalLostInfo>();
        lost.GetComponent<Button>().onClick.AddListener(lost.PanelPressed);
        lost.infoText = TextObj("LostText", lost.transform);
        lost.inGameUIManager = ui;
        ui.battleRoyalLostPanel = lost;
        CaptureFlagGameEnd flagEnd = ButtonObj("FlagEndPanel", c, null).gameObject.AddComponent<CaptureFlagGameEnd>();
        flagEnd.GetComponent<Button>().onClick.AddListener(flagEnd.PanelPressed);
        flagEnd.infoText = TextObj("FlagEndText", flagEnd.transform);
        flagEnd.inGameUIManager = ui;
        flagEnd.happyLeaves = ImageObj("HappyLeaves", flagEnd.transform).gameObject;
        flagEnd.sadLeaves = ImageObj("SadLeaves", flagEnd.transform).gameObject;
        ui.capturFlagGameEndPanel = flagEnd;
        // Turned off only after all their children and links are built.
        Off(congrats.gameObject);
        Off(lost.gameObject);
        Off(flagEnd.gameObject);

        // The end-game panel and the reward system are one object.
        RewardSysem results = ui.rewardSystem = UI("EndGamePanel", c).gameObject.AddComponent<RewardSysem>();
        Transform e = results.transform;
        ui.endGamePanel = results.gameObject;
        results.currentKills = TextObj("KillsText", e);
        results.currentOrder = TextObj("OrderText", e);
        results.currentKanji = TextObj("GemsText", e);
        results.currentScore = TextObj("ScoreText", e);
        results.incomeInfoPanel = UI("IncomePanel", e).gameObject;
        results.gainedKanji = TextObj("GainedGemsText", results.incomeInfoPanel.transform);
        results.doubleRewardButton = ButtonObj("DoubleRewardButton", e, results.DoubleYourRewardButtonPressed).gameObject;
        results.gainedKanjiTextInWatchButton = TextObj("DoubleRewardText", results.doubleRewardButton.transform);
        ButtonObj("EndLeaderboardButton", e, results.ShowLeaderBoard);
        // The results reuse the in-round leaderboard panel, not a copy.
        results.LeaderboardPanelGameObject = ui.LeaderboardPanelGameObject;
        results.topRectTransform = UI("Top", e);
        // End restart and quit call the pause panel's handlers.
        ui.endGameButtons = new[] { ButtonObj("EndRestartButton", e, ui.RestartButtonPressed).gameObject, ButtonObj("EndQuitButton", e, ui.QuitButtonPressed).gameObject };

        // GameManager, OpponentManager and RandomNames share one object.
        GameManager gm = Add<GameManager>("GameManager", null, typeof(OpponentManager), typeof(RandomNames));
        gm.inGameUIManager = ui;
        OpponentManager om = gm.oppManager = gm.GetComponent<OpponentManager>();
        gm.randomNames = gm.GetComponent<RandomNames>();
        om.opponentsParent = Obj("Opponents", null).transform;
        om.opponent = opponent;
        om.spawnEffect = spawnFx;
        om.scoreTextPrefab = scoreText;
        om.firstPlayerStar = Obj("FirstPlayerStar", null);
        om.flag = Add<Flag>("SoloFlag", Obj("SoloFlagParent", null).transform);
        // The flag's parent is SoloFlagParent, the object made just above.
        om.flag.parent = om.flag.transform.parent.gameObject;

        EnvironmentManager env = gm.environmentManager = Add<EnvironmentManager>("Environment", null);
        env.environmentSpawningPointsParent = Obj("EnvironmentPoints", null).transform;
        for (int i = 0; i < 12; i++)
            At(Obj("Point" + i, env.environmentSpawningPointsParent), -30 + i % 4 * 20, 0, -25 + i / 4 * 25);
        env.environmentObjects = new[] { bushSet };
        // Starts empty.
        env.spawningPointsList = new List<Transform>();

        gm.coinPrefabArray = new[] { coin, smallCoin };
        // The stash chest is spawned among the power-ups.
        gm.powerupsPrefabArray = new[] { shield, speed, magnet, stash };
        gm.coinsParent = Obj("Coins", null).transform;
        gm.spawningPointParent = Obj("SpawningPoints", null).transform;
        for (int i = 0; i < 4; i++)
            At(Obj("SpawningPoint" + i, gm.spawningPointParent), i < 2 ? -20 : 20, 0, i % 2 == 0 ? -20 : 20);
        // Index 0 is red, 1 is blue, matching team numbers 0 and 1.
        gm.teamColor = new[] { Color.red, Color.blue };
        gm.centerTarget = Obj("CenterTarget", null);
        gm.flagCaptureParticlePrefab = flagParticle;
        gm.boundaries = Obj("Boundaries", null);
        gm.moveBoundaries = Obj("MoveBoundaries", null);
        gm.scoreFlagCaptureList = new List<int>();
        // Walls [0] z-min, [1] z-max, [2] x-min, [3] x-max at ±40 (team spawns are at ±22..37);
        // Battle Royale closes them in on the end positions.
        Transform walls = Obj("Walls", null).transform, ends = Obj("WallEnds", null).transform;
        gm.wallTransformArray = new Transform[4];
        gm.endPositionTransform3Array = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // i = 0 points to -z, 1 to +z, 2 to -x, 3 to +x.
            Vector3 side = i < 2 ? new Vector3(0, 0, i == 0 ? -1 : 1) : new Vector3(i == 2 ? -1 : 1, 0, 0);
            GameObject wall = Obj("Wall" + i, walls);
            wall.tag = "Bounds";
            wall.transform.position = side * 40;
            // z walls are 80 long in x and x walls 80 long in z, so each spans -40 to 40 along the
            // side it closes.
            Box(wall, i < 2 ? new Vector3(80, 10, 1) : new Vector3(1, 10, 80), false);
            gm.wallTransformArray[i] = wall.transform;
            gm.endPositionTransform3Array[i] = Obj("WallEnd" + i, ends).transform;
            gm.endPositionTransform3Array[i].position = side * 6;
            // End positions sit 6 from the centre; a 0.15 scale on the long axis turns 80 into 12,
            // the span between ±6.
            gm.endPositionTransform3Array[i].localScale = i < 2 ? new Vector3(0.15f, 1, 1) : new Vector3(1, 1, 0.15f);
        }
        // Capture The Flag: a flag, its spawn point and a base per team, in the team's corner.
        gm.flagCaptureArray = new Flag[2];
        gm.flagSpawnPointArray = new Transform[2];
        for (int t = 0; t < 2; t++)
        {
            // Team 0 sits at (-30, 0, -30) and team 1 at (30, 0, 30).
            float corner = t == 0 ? -30 : 30;
            Flag flag = At(Obj("flag" + t, null), corner, 0, corner).AddComponent<Flag>();
            flag.teamNumber = t;
            flag.collider = Sphere(flag.gameObject, 1.5f);
            gm.flagCaptureArray[t] = flag;
            gm.flagSpawnPointArray[t] = At(Obj("flagSpawn", null), corner, 0, corner).transform;
            Base teamBase = At(Obj("Base" + t, null), corner, 0, corner).AddComponent<Base>();
            teamBase.teamNumber = t;
            // The 8 by 4 by 8 trigger base spans ±4 around its corner, so the team's flag and flag
            // spawn point lie inside it.
            Box(teamBase.gameObject, new Vector3(8, 4, 8), true);
        }

        PlayerController pc = gm.playerController = Fighter("Player", "Player", null, typeof(PlayerController)).GetComponent<PlayerController>();
        // Marked local and linked back to its controller, as the opponent's stats are in Prefabs.
        pc.playerStats.isLocalPlayer = true;
        pc.playerStats.playerController = pc;
        pc.playerParent = Obj("PlayerParent", pc.transform);
        // The death effect starts inactive.
        pc.playerDeathEffect = Off(Obj("PlayerDeathEffect", pc.transform, typeof(PlayerDeathEffect)));
        CameraFollow far = gm.cameraFollow = CameraObj("FarCamera", 0, 18, -14).AddComponent<CameraFollow>();
        // Camera at (0, 18, -14), pitched 50 degrees down, following the player.
        far.transform.eulerAngles = new Vector3(50, 0, 0);
        far.player = pc.gameObject;
        // Far camera first, then the close PlayerCam at (0, 3, -5) behind the player.
        pc.cams = new[] { far.gameObject, At(Obj("PlayerCam", Obj("PlayerCamParent", pc.transform).transform, typeof(Camera)), 0, 3, -5) };
    }
}
