// The host's part of the scenes: what the Unity editor's scenes and inspector would hold, built in code.
// Art and sounds are blank placeholders, named only.
using System.Collections.Generic;
using BansheeGz.BGSpline.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects the game's scripts expect, for the Main scene, the Game scene and the
/// coin resource. BuildMain creates the camera, the GameManager object with its sounds, leaderboard
/// and achievements, the player and the menu canvases, and wires buttons and labels to GameManager
/// by reflection: a created object whose name matches a public GameManager field is stored in that
/// field. BuildMain has to run before BuildGame, since it creates the ui dictionary and the player
/// object that BuildGame's Canvas calls and ending key use. BuildGame adds the gameplay manager,
/// music, effects, boss eye, bonus paths, one child per level and an ending level, and its canvases
/// are appended to the same Canvases list.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One AudioSource per name is added to the GameManager object in this order, so a name's index
    /// here is its index in soundManager.sounds; BossSoundScape's soundIndex relies on
    /// BossSoundscape being last.
    /// </summary>
    public static readonly string[] SoundNames =
    {
        "GUI1", "GUI2", "Pause", "Buy", "LightsOn", "LightsOff", "TrainingCollision", "BossHit", "BossAppear",
        "BossWheel", "BossSwitchOn", "BossSwitchOff", "BossBlock1", "BossBlock2", "BossLaser1", "BossLaser2",
        "BonusModeEnded", "CoinsAppear", "CoinsCollected", "SpikyWalls", "LastBossExplosion", "KeyGoingDown",
        "TouchKey", "FinalFade", "BossSoundscape"
    };

    /// <summary>
    /// Each name is also stored into the same-named GameManager field by Set in BuildMain, so a
    /// name with no such public field makes Set throw.
    /// </summary>
    static readonly string[] CanvasNames =
    {
        "startScreenCanvas", "mainGameCanvas", "watchAdCanvas", "pauseMenuCanvas", "optionsMenuCanvas",
        "shopMenuCanvas", "gameOverMenuCanvas", "leaderboardCanvas", "achievementsPopupsCanvas",
        "achievementsListCanvas", "chooseTrainingLevelCanvas", "creditsCanvas", "purchasesCanvas",
        "termsOfServicesCanvas", "unlockCanvas1", "unlockCanvas2", "unlockCanvas3", "unlockCanvas4",
        "confirmPlayPopup", "arcadeModeRulesCanvas"
    };

    /// <summary>
    /// Cleared at the start of BuildMain and appended to by Canvas, so once both scenes are built
    /// it holds Main's canvases followed by Game's; Host.View lists the active ones.
    /// </summary>
    public static List<GameObject> Canvases = new List<GameObject>();
    /// <summary>
    /// Parents by name for Label, Button and ItemList: the canvases plus the two start-screen
    /// layers. Looking up any other name throws KeyNotFoundException.
    /// </summary>
    static Dictionary<string, GameObject> ui;
    /// <summary>
    /// Target of the reflection wiring in Label and Button; set in BuildMain before either is
    /// called.
    /// </summary>
    static GameManager gameManager;
    /// <summary>
    /// Set in BuildMain and read by BuildGame for the boss eye's look target, the tutorial enemy
    /// and the ending key.
    /// </summary>
    static GameObject player;

    static GameObject New(string name, GameObject parent = null, bool active = true, float x = 0f, float y = 0f)
    {
        GameObject gameObject = new GameObject(name);
        // The parent is set before localPosition, so x and y are relative to the parent; an
        // inactive object also leaves its children inactive in the hierarchy.
        if (parent != null)
            gameObject.transform.parent = parent.transform;
        gameObject.transform.localPosition = new Vector3(x, y, 0f);
        gameObject.SetActive(active);
        return gameObject;
    }

    static void Set(object target, string field, object value)
    {
        // GetField with a name alone finds public fields only; when none matches it returns null
        // and SetValue throws NullReferenceException.
        target.GetType().GetField(field).SetValue(target, value);
    }

    static Text Label(string parent, string name, string text)
    {
        Text label = New(name, ui[parent]).AddComponent<Text>();
        label.text = text;
        // Only names matching a GameManager field are wired: titleTextObject receives the
        // GameObject, any other match receives the Text component, and labels without a field are
        // just created.
        if (typeof(GameManager).GetField(name) != null)
            Set(gameManager, name, name == "titleTextObject" ? (object)label.gameObject : label);
        return label;
    }

    static GameObject Button(string parent, string name, params UnityAction[] actions)
    {
        GameObject gameObject = New(name, ui[parent]);
        Button button = gameObject.AddComponent<Button>();
        // Listeners are added in the order given, so a click on resumeRunButton calls
        // HideConfirmPopup before StartGame.
        foreach (UnityAction action in actions)
            button.onClick.AddListener(action);
        if (typeof(GameManager).GetField(name) != null)
            Set(gameManager, name, gameObject);
        return gameObject;
    }

    static GameObject Canvas(string name, GameObject parent = null)
    {
        // Canvases start inactive and go into both Canvases and ui under their name; a repeated
        // name replaces the earlier entry in ui, but both stay in the list.
        GameObject canvas = New(name, parent, false);
        Canvases.Add(canvas);
        ui[name] = canvas;
        return canvas;
    }

    /// <summary>An inactive item to copy (a button with a text) and the container its copies go in.</summary>
    static Transform ItemList(string canvas, object owner, string label)
    {
        // For the label SkinItem this makes an inactive SkinItemTemplate with a child named Text,
        // plus an active container SkinItems. A Leaderboard owner gets rowPrefab and rowsContainer
        // set, any other owner itemPrefab and itemsContainer.
        GameObject template = New(label + "Template", ui[canvas], false);
        template.AddComponent<Button>();
        New("Text", template).AddComponent<Text>();
        Set(owner, owner is Leaderboard ? "rowPrefab" : "itemPrefab", template);
        Transform container = New(label + "s", ui[canvas]).transform;
        Set(owner, owner is Leaderboard ? "rowsContainer" : "itemsContainer", container);
        return container;
    }

    static T Sprite<T>(GameObject gameObject) where T : Component, new()
    {
        // The SpriteRenderer is added before T on the same object, and T is returned so the caller
        // can configure it.
        gameObject.AddComponent<SpriteRenderer>();
        return gameObject.AddComponent<T>();
    }

    static GameplayManager Gameplay()
    {
        // Looked up on each call, not at build time, because the watch-ad listener is made in
        // BuildMain while a GameplayManager is only created by BuildGame.
        return Object.FindObjectOfType<GameplayManager>();
    }

    public static void BuildMain()
    {
        // Each build of Main starts from an empty canvas list and a new name dictionary.
        Canvases.Clear();
        ui = new Dictionary<string, GameObject>();
        // Size 8 matches the cameraDistanceTo that BuildLevel gives every level except index 8.
        New("Main Camera").AddComponent<Camera>().orthographicSize = 8f;

        GameObject managerObject = New("GameManager");
        gameManager = managerObject.AddComponent<GameManager>();
        SoundManager soundManager = managerObject.AddComponent<SoundManager>();
        // The array is sized to SoundNames and filled in the same order, keeping the indices
        // aligned.
        soundManager.sounds = new AudioSource[SoundNames.Length];
        for (int i = 0; i < SoundNames.Length; i++)
            soundManager.sounds[i] = Audio(managerObject, SoundNames[i]);
        gameManager.soundManager = soundManager;
        Leaderboard leaderboard = managerObject.AddComponent<Leaderboard>();
        AchievementManager achievementManager = managerObject.AddComponent<AchievementManager>();
        // Two thresholds per type: arcade scores 10 and 50 pay 20 and 100 coins, training scores
        // 50 and 250 pay 30 and 150.
        achievementManager.achievements = new[]
        {
            new AchievementManager.Achievement { type = "jumps_arcade", score = 10, coins = 20 },
            new AchievementManager.Achievement { type = "jumps_arcade", score = 50, coins = 100 },
            new AchievementManager.Achievement { type = "jumps_training", score = 50, coins = 30 },
            new AchievementManager.Achievement { type = "jumps_training", score = 250, coins = 150 }
        };
        gameManager.arcadeModeBackgroundColor = new Color(0.1f, 0.1f, 0.2f);
        gameManager.practiceModeBackgroundColor = new Color(0.9f, 0.9f, 0.8f);
        gameManager.bossBackgroundColor = new Color(0.3f, 0f, 0f);

        gameManager.adsManager = New("AdsManager");
        gameManager.adsManager.AddComponent<AdsManager>();
        gameManager.tenjinManager = New("TenjinManager").AddComponent<TenjinManager>();
        gameManager.touchControls = New("TouchControls").AddComponent<TouchControls>();
        // TouchControls gets a back-reference to the same GameManager that holds it.
        gameManager.touchControls.gameManager = gameManager;

        // The player starts at x = -6, the same x as each level's ScoreTrigger at (-6, 3), since
        // levels are built at the origin.
        player = New("Player", null, true, -6f, 0f);
        player.tag = "Player";
        gameManager.player = Sprite<PlayerController>(player);
        // Six skins, one for each of the six shop prices set in BuildMenus.
        gameManager.player.skins = new UnityEngine.Sprite[6];
        for (int i = 0; i < 6; i++)
            gameManager.player.skins[i] = new UnityEngine.Sprite { name = "Skin" + i };
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Animator>();
        gameManager.mainCamera = Camera.main;

        // transitionCanvas is not in CanvasNames, so it gets no same-named field; its inactive
        // transitionRect carries an opaque black Image.
        GameObject transitionCanvas = Canvas("transitionCanvas");
        gameManager.transitionRect = New("transitionRect", transitionCanvas, false).AddComponent<TransitionRect>();
        gameManager.transitionRect.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        gameManager.transitionRect.gameManager = gameManager;

        foreach (string name in CanvasNames)
        {
            // Canvas returns the new inactive canvas, which Set stores in the GameManager field of
            // that name.
            Set(gameManager, name, Canvas(name));
            ui[name].AddComponent<AnimatedCanvas>();
        }
        // The two layers are registered in ui so BuildMenus can parent buttons to them, which is
        // why this comes before BuildMenus.
        ui["trainingModeLayer"] = gameManager.trainingModeLayer = New("trainingModeLayer", ui["startScreenCanvas"]);
        ui["arcadeModeLayer"] = gameManager.arcadeModeLayer = New("arcadeModeLayer", ui["startScreenCanvas"]);
        BuildMenus(gameManager);
        BuildGameCanvases(gameManager, leaderboard, achievementManager);
    }

    static void BuildMenus(GameManager gm)
    {
        Label("startScreenCanvas", "titleTextObject", "Jump");
        Label("startScreenCanvas", "coinsTextTitle", "0");
        Button("trainingModeLayer", "playButton", gm.ShowConfirmPopup);
        Button("trainingModeLayer", "switchToArcadeButton", () => gm.SwitchToArcadeMode());
        // The arcade-mode button and the shop button each get an UnlockableObject, with keys
        // arcadeMode and shop.
        Button("arcadeModeLayer", "goToArcadeModeButton", gm.ShowConfirmPopup).AddComponent<UnlockableObject>().key = "arcadeMode";
        Button("arcadeModeLayer", "switchToTrainingButton", () => gm.SwitchToTrainingMode());
        Button("startScreenCanvas", "shopButton", gm.ShowShopMenu).AddComponent<UnlockableObject>().key = "shop";
        Button("startScreenCanvas", "optionsButton", gm.ShowOptionsMenu);
        Button("startScreenCanvas", "leaderboardButton", gm.ShowLeaderboard);
        Button("startScreenCanvas", "achievementsButton", gm.ShowAchievementsListMenu);
        Button("startScreenCanvas", "purchasesButton", gm.ShowPurchasesCanvas);

        Button("optionsMenuCanvas", "closeOptionsButton", gm.HideOptionsMenu);
        Button("optionsMenuCanvas", "deleteDataButton", gm.DeleteGameData);
        Button("optionsMenuCanvas", "creditsButton", gm.ShowCreditsCanvas);
        Button("optionsMenuCanvas", "rateUsButton", gm.RateUs);
        Label("creditsCanvas", "creditsText", "Credits");
        Button("creditsCanvas", "closeCreditsButton", gm.HideCreditsCanvas);

        // The TermsOfService component sits on its own canvas, and the accept button calls its
        // HideCanvas.
        TermsOfService terms = ui["termsOfServicesCanvas"].AddComponent<TermsOfService>();
        Label("termsOfServicesCanvas", "termsText", "Terms of service");
        Button("termsOfServicesCanvas", "acceptTermsButton", terms.HideCanvas);

        ShopTab shop = ui["shopMenuCanvas"].AddComponent<ShopTab>();
        shop.gameManager = gm;
        // Six prices, one per skin, the first of them 0.
        shop.prices = new[] { 0, 50, 100, 200, 400, 800 };
        // The container that ItemList returns also gets the ScrollRect that is stored in
        // shop.scrollRect.
        shop.scrollRect = ItemList("shopMenuCanvas", shop, "SkinItem").gameObject.AddComponent<ScrollRect>();
        Label("shopMenuCanvas", "coinsTextShop", "0");
        Button("shopMenuCanvas", "closeShopButton", gm.HideShopMenu);

        Label("purchasesCanvas", "coinsTextPurchases", "0");
        // Each purchase button passes Store.Purchase a product id and the GameManager method that
        // grants that amount of coins.
        Button("purchasesCanvas", "buy500Button", () => Store.Purchase("500coins", gm.GrantCoins500));
        Button("purchasesCanvas", "buy1500Button", () => Store.Purchase("1500coins", gm.GrantCoins1500));
        Button("purchasesCanvas", "buy3000Button", () => Store.Purchase("3000coins", gm.GrantCoins3000));
        Button("purchasesCanvas", "closePurchasesButton", gm.HidePurchasesCanvas);

        ChooseLevelMenu chooseLevel = ui["chooseTrainingLevelCanvas"].AddComponent<ChooseLevelMenu>();
        chooseLevel.gameManager = gm;
        ItemList("chooseTrainingLevelCanvas", chooseLevel, "LevelItem");
        Button("chooseTrainingLevelCanvas", "closeChooseLevelButton", gm.HideTrainingLevelsMenu);

        // Both confirm buttons hide the popup first, then either continue with StartGame or
        // restart with ResetProgress.
        Button("confirmPlayPopup", "resumeRunButton", gm.HideConfirmPopup, gm.StartGame);
        Button("confirmPlayPopup", "newRunButton", gm.HideConfirmPopup, gm.ResetProgress);
        Label("arcadeModeRulesCanvas", "arcadeRulesText", "Arcade mode: 25 coins a run");
        Label("arcadeModeRulesCanvas", "coinsArcadeModePopup", "0");
        Button("arcadeModeRulesCanvas", "playArcadeButton", gm.StartArcadeMode);
        Button("arcadeModeRulesCanvas", "closeArcadeRulesButton", gm.HideArcadeModePopupWithAnimation);
    }

    static void BuildGameCanvases(GameManager gm, Leaderboard leaderboard, AchievementManager achievements)
    {
        Label("mainGameCanvas", "scoreText", "0").gameObject.AddComponent<Animator>();
        Label("mainGameCanvas", "coinsText", "0");
        Label("mainGameCanvas", "tutorialText1", "Tap to jump").gameObject.AddComponent<AnimatedEntry>();
        Label("mainGameCanvas", "bossFightText", "Boss fight").gameObject.AddComponent<BlinkingText>();
        Label("mainGameCanvas", "bossDefeatedText", "Boss defeated").gameObject.AddComponent<AnimatedEntry>();
        Label("mainGameCanvas", "bonusModeCompletedText", "Bonus completed").gameObject.AddComponent<AnimatedEntry>();
        Button("mainGameCanvas", "pauseButton", gm.PauseGame);
        Button("mainGameCanvas", "changeLevelButton", gm.ShowWatchAdCanvas);
        // The progress bar's fill Image is a child object, referenced through fillImage.
        gm.progressBar = New("progressBar", ui["mainGameCanvas"]).AddComponent<ProgressBar>();
        gm.progressBar.fillImage = New("progressFill", gm.progressBar.gameObject).AddComponent<Image>();

        // The popup is hidden first; Gameplay() is resolved at click time, so SkipLevel reaches
        // whichever GameplayManager exists then.
        Button("watchAdCanvas", "watchAdButton", gm.HideWatchAdCanvas, () => Gameplay().SkipLevel());
        Button("watchAdCanvas", "closeWatchAdButton", gm.HideWatchAdCanvasWithAnimation);
        Button("pauseMenuCanvas", "resumeButton", gm.ResumeGame);
        // Saved data is updated before ExitMainGame runs.
        Button("pauseMenuCanvas", "exitButton", gm.UpdateSavedData, gm.ExitMainGame);
        Button("pauseMenuCanvas", "backgroundEffectsButton", gm.ToggleBackgroundEffects);

        Label("gameOverMenuCanvas", "arcadeFinalScoreText", "0");
        Label("gameOverMenuCanvas", "arcadeBestScoreText", "Best score: _sc_, reached by _pe_ players");
        Label("gameOverMenuCanvas", "bestScoresText", "Game over");
        Button("gameOverMenuCanvas", "backToTitleButton", gm.BackToTitleScreenWithArcadeModeOn);
        Button("gameOverMenuCanvas", "playAgainButton", gm.ResetProgress);

        ItemList("leaderboardCanvas", leaderboard, "LeaderboardRow");
        Button("leaderboardCanvas", "closeLeaderboardButton", gm.HideLeaderboard);
        // The popup label starts empty, and View skips empty texts, so it shows only once
        // something sets its text.
        achievements.popupText = Label("achievementsPopupsCanvas", "achievementPopupText", "");
        ItemList("achievementsListCanvas", achievements, "AchievementItem");
        Button("achievementsListCanvas", "closeAchievementsButton", gm.ShowStartMenu);

        Label("unlockCanvas1", "unlockText1", "Shop unlocked");
        Button("unlockCanvas1", "closeUnlock1Button", gm.HideUnlockCanvas1);
        Label("unlockCanvas2", "unlockText2", "Arcade mode unlocked");
        Button("unlockCanvas2", "closeUnlock2Button", gm.HideUnlockCanvas2);
        Label("unlockCanvas3", "unlockText3", "Rate us?");
        // The rate button on each rate-us canvas calls RateUs and then hides that canvas.
        Button("unlockCanvas3", "rateUs3Button", gm.RateUs, gm.HideUnlockCanvas3);
        Button("unlockCanvas3", "closeUnlock3Button", gm.HideUnlockCanvas3);
        Label("unlockCanvas4", "unlockText4", "Rate us?");
        Button("unlockCanvas4", "rateUs4Button", gm.RateUs, gm.HideUnlockCanvas4);
        Button("unlockCanvas4", "closeUnlock4Button", gm.HideUnlockCanvas4);
    }

    static AudioSource Audio(GameObject owner, string clipName, bool loop = false)
    {
        AudioSource audio = owner.AddComponent<AudioSource>();
        // KeyGoingDown and BossSoundscape loop even though the sound list passes no loop flag; the
        // music sources in BuildGame pass true.
        audio.loop = loop || clipName == "KeyGoingDown" || clipName == "BossSoundscape";
        // A placeholder clip that carries only its name.
        audio.clip = new AudioClip { name = clipName };
        return audio;
    }

    public static GameObject BuildCoin()
    {
        GameObject coin = New("Coin");
        Sprite<Coin>(coin);
        // The trigger collider lets Host's hit command find the coin, since Touchable requires an
        // enabled Collider2D.
        coin.AddComponent<BoxCollider2D>().isTrigger = true;
        coin.AddComponent<ParticleSystem>();
        return coin;
    }

    /// <summary>A straight path from (x, y) to (-x, y) with a disabled cursor mover, and its enemy.</summary>
    static GameObject PathEnemy(GameObject level, string name, float y, out GameObject path)
    {
        // Path and enemy both start at (10, y) within the level, and the cursor's pathEnd is (-10,
        // y); the linear mover is linked to the cursor but left disabled.
        path = New(name + "Path", level, true, 10f, y);
        BGCcCursor cursor = path.AddComponent<BGCcCursor>();
        cursor.pathEnd = new Vector3(-10f, y, 0f);
        BGCcCursorChangeLinear mover = path.AddComponent<BGCcCursorChangeLinear>();
        mover.Cursor = cursor;
        mover.enabled = false;
        GameObject enemy = New(name, level, true, 10f, y);
        enemy.tag = "Enemy";
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<BoxCollider2D>();
        // The cursor is given the enemy's transform as the object it moves.
        cursor.objectToMove = enemy.transform;
        return enemy;
    }

    public static void BuildGame()
    {
        GameObject managerObject = New("GameplayManager");
        GameplayManager gameplay = managerObject.AddComponent<GameplayManager>();
        // An empty colors array; nothing here fills it.
        gameplay.colors = new Color[0];
        gameplay.levelsContainer = New("Levels");
        gameplay.bossFloorLine = New("bossFloorLine");
        gameplay.floorSprite = New("floor").AddComponent<SpriteRenderer>();

        GameObject musicObject = New("BackgroundMusic");
        BackgroundMusicManager music = gameplay.backgroundMusicManager = musicObject.AddComponent<BackgroundMusicManager>();
        music.tracks = new[] { Audio(musicObject, "Track1", true), Audio(musicObject, "Track2", true), Audio(musicObject, "Track3", true) };
        music.bossMusic = Audio(musicObject, "BossMusic", true);
        music.bonusMusic = Audio(musicObject, "BonusMusic", true);
        music.endMusic = Audio(musicObject, "EndMusic", true);

        GameObject fx = New("SFX");
        gameplay.sfxManager = fx.AddComponent<SFXManager>();
        gameplay.sfxManager.levelFX = New("levelFX", fx);
        gameplay.sfxManager.bossFX = New("bossFX", fx, false);
        gameplay.sfxManager.bonusFX = New("bonusFX", fx, false);

        // Boss eye and bonus are built first, then Level0 onward under levelsContainer, and Ending
        // last, so Ending follows the levels among that container's children.
        BuildBossEye(gameplay);
        BuildBonus(gameplay);
        for (int i = 0; i < GameManager.NUMBER_OF_LEVELS; i++)
            BuildLevel(gameplay, i);
        BuildEnding(gameplay);
    }

    static void BuildBossEye(GameplayManager gameplay)
    {
        // The eye stands at (0, 5), and its lookAtObject is the player built in BuildMain.
        GameObject eye = New("BossEye", null, true, 0f, 5f);
        eye.AddComponent<SpriteRenderer>();
        eye.AddComponent<ParticleSystem>();
        BossEye bossEye = eye.AddComponent<BossEye>();
        gameplay.bossEye = eye;
        bossEye.gameplayManager = gameplay;
        bossEye.lookAtObject = player;
        bossEye.hitColor = new Color(1f, 0f, 0f);
        GameObject bulb = New("EyeBulb", eye);
        bulb.AddComponent<SpriteRenderer>();
        New("EyeLidTop", bulb).AddComponent<SpriteRenderer>();
        New("EyeLidBottom", bulb).AddComponent<SpriteRenderer>();
        GameObject ball = New("EyeBall", eye);
        ball.AddComponent<SpriteRenderer>();
        // The ball is scaled to 0.7 of the bulb's size on x and y.
        ball.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        bossEye.raysContainer = New("Rays", eye);
        // Each ray's delay shrinks by 1.2 from 1.5 s; the white fade starts at the 13th.
        for (int i = 1; i <= 14; i++)
            New("Ray" + i, bossEye.raysContainer);
        // The eye's white canvas goes into Canvases like the menus and starts inactive.
        bossEye.canvasWhite = Canvas("bossWhiteCanvas");
        bossEye.canvasWhite.AddComponent<Image>();
    }

    static void BuildBonus(GameplayManager gameplay)
    {
        GameObject bonus = New("BonusManager");
        gameplay.bonusManager = bonus.AddComponent<BonusManager>();
        gameplay.bonusManager.gameplayManager = gameplay;
        gameplay.bonusManager.coinsContainer = New("Coins", bonus);
        // Two coin paths of three nodes each: x = -8 + 8n gives -8, 0, 8, and y = 2p - n gives 2,
        // 1, 0 on the first path and 4, 3, 2 on the second, which is tagged ChangeDirection.
        for (int p = 1; p <= 2; p++)
        {
            GameObject path = New("CoinPath" + p, bonus);
            if (p == 2)
                path.tag = "ChangeDirection";
            for (int n = 0; n < 3; n++)
                New("Node" + n, path, true, -8f + n * 8f, p * 2f - n);
        }
    }

    static void BuildLevel(GameplayManager gameplay, int index)
    {
        GameObject level = New("Level" + index, gameplay.levelsContainer);
        LevelController controller = level.AddComponent<LevelController>();
        // The camera's size, eased back to after level 8, whose CustomCamera zooms it out.
        controller.cameraDistanceTo = index == 8 ? 0f : 8f;
        // Every level, boss levels included, gets a trigger ScoreTrigger at (-6, 3).
        GameObject scoreTrigger = New("ScoreTrigger", level, true, -6f, 3f);
        scoreTrigger.AddComponent<IncreaseScoreObject>();
        scoreTrigger.AddComponent<BoxCollider2D>().isTrigger = true;
        // Every fifth level, index 4, 9, 14 and so on, is a boss level, and index / 5 % 3 picks
        // the boss: 4 gives 0 (block), 9 gives 1 (laser), 14 gives 2 (rotating), 19 gives 0 again.
        if (index % 5 == 4)
        {
            controller.levelType = LevelController.LevelType.Boss;
            BuildBoss(level, index / 5 % 3);
            if (index == 4)
                Sprite<BossTutorialText>(New("BossTutorialText", level)).secondsBeforeDisappearing = 3f;
            BossSoundScape soundScape = New("BossSoundScape", level).AddComponent<BossSoundScape>();
            soundScape.gameplayManager = gameplay;
            // The last SoundNames index, the looping BossSoundscape source on the GameManager
            // object.
            soundScape.soundIndex = SoundNames.Length - 1;
            // Boss levels return here and get no path enemy.
            return;
        }

        // Every other level gets one path enemy at y = 0, and some indices add extras below.
        GameObject enemy = PathEnemy(level, "Enemy", 0f, out GameObject path);
        if (index == 0)
        {
            TutorialEnemy tutorial = enemy.AddComponent<TutorialEnemy>();
            tutorial.player = player;
            tutorial.levelPath = path;
            // The tutorial label sits at (8, 0), just ahead of the enemy's start at x = 10.
            tutorial.tutorialChildText = New("EnemyLabel", level, true, 8f, 0f);
            tutorial.tutorialChildText.AddComponent<Text>().text = "Jump over the enemy";
        }
        else if (index == 1)
        {
            MovingFloor floor = New("MovingFloor", level).AddComponent<MovingFloor>();
            // The floor moves between (-4, -2) and (4, -2) at speed 0.5.
            floor.a = new Vector3(-4f, -2f, 0f);
            floor.b = new Vector3(4f, -2f, 0f);
            floor.speed = 0.5f;
            New("PingPong", level).AddComponent<PingPongLocalPosition>();
        }
        else if (index == 2)
        {
            New("ScrollingElement", level, true, 12f, 6f).AddComponent<ScrollingElement>();
            New("LavaWaterfall", level, true, 4f, 8f).AddComponent<LavaWaterfall>().moveTo = new Vector3(0f, -2f, 0f);
        }
        else if (index == 3)
        {
            GameObject wind = New("WindParticle", level);
            wind.AddComponent<BoxCollider2D>().isTrigger = true;
            WindParticle windParticle = wind.AddComponent<WindParticle>();
            // The wind is tied to the first enemy, and its otherParticle is already playing when
            // the level is built.
            windParticle.enemyThatTriggers = enemy;
            windParticle.otherParticle = New("OtherWind", wind).AddComponent<ParticleSystem>();
            windParticle.myParticle = New("MyWind", wind).AddComponent<ParticleSystem>();
            windParticle.otherParticle.Play();
            PathEnemy(level, "SecondEnemy", 3f, out GameObject secondPath);
            // A second enemy runs on its own path at y = 3, and its DoublePathEnemy follows the
            // first path's linear mover.
            secondPath.AddComponent<DoublePathEnemy>().cursorToFollow = path.GetComponent<BGCcCursorChangeLinear>();
        }
        else if (index == 5)
        {
            // Index 5 reuses BuildCoin, renamed RoadCoin and parented to the level; 5 % 5 is 0, so
            // this is not a boss level.
            GameObject roadCoin = BuildCoin();
            roadCoin.name = "RoadCoin";
            roadCoin.transform.parent = level.transform;
            roadCoin.GetComponent<Coin>().gameplayManager = gameplay;
        }
        else if (index == 8)
        {
            New("CustomCamera", level).AddComponent<CustomCamera>();
        }
    }

    static void BuildBoss(GameObject level, int kind)
    {
        // kind 0, 1 and 2 give the block, laser and rotating bosses, each at (0, 2) and tagged
        // Enemy.
        GameObject boss = New(kind == 0 ? "BlockEnemy" : kind == 1 ? "LaserEnemy" : "RotatingBoss", level, true, 0f, 2f);
        boss.tag = "Enemy";
        // Off until the block's or laser's strike; the rotating boss switches its own on.
        boss.AddComponent<BoxCollider2D>().enabled = false;
        if (kind == 2)
        {
            Sprite<RotatingBoss>(boss).startSpeed = 90f;
            return;
        }
        // Block and laser bosses get an inactive particles child named after the boss; the
        // rotating boss returned earlier without one.
        New(boss.name + "Particles", boss, false);
        if (kind == 0)
        {
            // The block enemy gets four positions, one of them with z = -1.
            Sprite<BlockEnemy>(boss).positions = new[] { new Vector3(-4f, 0f, 0f), new Vector3(0f, 0f, -1f), new Vector3(4f, 0f, 0f), new Vector3(0f, 2f, 0f) };
            return;
        }
        LaserEnemy laser = Sprite<LaserEnemy>(boss);
        // Three positions and three rotations, paired by index, with rotations 0, 45 and 90
        // degrees about z.
        laser.positions = new[] { new Vector3(-3f, 0f, 0f), new Vector3(3f, 0f, 0f), new Vector3(0f, 1f, 0f) };
        laser.rotations = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 45f), new Vector3(0f, 0f, 90f) };
        // The laser group and cannon containers hang under the level rather than the boss, with
        // two children each.
        laser.lastGroupContainer = New("LaserGroup", level);
        laser.laserCannons = New("LaserCannons", level);
        for (int i = 0; i < 2; i++)
        {
            New("GroupLaser" + i, laser.lastGroupContainer).AddComponent<SpriteRenderer>();
            New("Cannon" + i, laser.laserCannons).AddComponent<SpriteRenderer>();
        }
    }

    static void BuildEnding(GameplayManager gameplay)
    {
        GameObject level = New("Ending", gameplay.levelsContainer);
        LevelController controller = level.AddComponent<LevelController>();
        controller.levelType = LevelController.LevelType.Ending;
        // The key starts at (0, 6) with a trigger collider, and its moveTo is (0, 3).
        GameObject keyObject = New("EndingKey", level, true, 0f, 6f);
        keyObject.AddComponent<SpriteRenderer>();
        keyObject.AddComponent<BoxCollider2D>().isTrigger = true;
        keyObject.AddComponent<ParticleSystem>();
        EndingKey key = keyObject.AddComponent<EndingKey>();
        key.gameplayManager = gameplay;
        key.backgroundMusicManager = gameplay.backgroundMusicManager;
        key.moveTo = new Vector3(0f, 3f, 0f);
        key.player = player.GetComponent<PlayerController>();
        key.levelController = controller;
        // endingCanvas is parented to the Ending level, yet Canvas still registers it in Canvases
        // and ui like the menus.
        key.canvas = Canvas("endingCanvas", level);
        key.fakeEndingTextContainer = New("FakeEndingTexts", key.canvas);
        key.goodEndingTextContainer = New("GoodEndingTexts", key.canvas);
        // Creation alternates between the two containers, leaving FakeEndingText1 to 3 in one and
        // GoodEndingText1 to 3 in the other.
        for (int i = 1; i <= 3; i++)
        {
            EndingTexts(key.fakeEndingTextContainer, "FakeEndingText" + i);
            EndingTexts(key.goodEndingTextContainer, "GoodEndingText" + i);
        }
        key.step = New("Step", level);
        key.endParticle = New("EndParticle", level);
        key.cages = New("Cages", level);
        key.freeSquares = New("FreeSquares", level);
        key.coin = New("EndingCoin", level);
        // The ending's white canvas has no parent, unlike endingCanvas, and starts inactive.
        key.canvasWhite = Canvas("endingWhiteCanvas");
        key.canvasWhite.AddComponent<Image>();
    }

    static void EndingTexts(GameObject container, string name)
    {
        GameObject textObject = New(name, container);
        textObject.AddComponent<Text>().text = name;
        EndingText timing = textObject.AddComponent<EndingText>();
        // Every ending text shows its own name and gets the same timings: 2 s to show and 0.5 s
        // with nothing after.
        timing.timeToShow = 2f;
        timing.timeWithNothingAfter = 0.5f;
    }
}
