/*
 * Drives the sequence of levels for one play session. It gathers the level objects under a
 * container, then either resumes or starts a run, and moves through normal levels, boss levels, a
 * bonus coin phase after each boss, and the ending. Collisions, trigger scoring and bonus coin
 * counting come in through public methods, and each path leads to LoadNextLevel, which advances
 * levelIndex and shows the next level either directly or through delayed Invoke calls. The shared
 * state is levelIndex, internalCounter and the boss and bonus flags, which other objects read.
 * Unity Analytics events are sent at each milestone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameplayManager : MonoBehaviour
{
    // ANALYTICS DOCUMENTATION

    /*
     * GENERIC INFO ABOUT THE PLAYER:
     * level -> current player's level
     * tries -> current player's tries
     * time_since_when_game_started -> time in seconds since the player started playing the current mode (training or arcade)
     * time_since_when_level_started -> time in seconds since the player started the current level

     * _game_mode_started -> the player started a new game from scratch (not after a resume)
     * _game_mode_resumed -> the player started a resumed game (not from scratch)
     * _level_passed -> the player finished the current level
             generic info are also sent
     * _level_failed -> the player failed the current level
             generic info are also sent
     * _level_skipped -> the player skipped the current level
             generic info are also sent
     * _level_chosen -> the player chose a level to start the resumed game from
             level -> the level he chose to start from
     * unlocked_ + (shop / arcade_mode) -> the player unlocked one of the extras

     * application_paused -> the application has been paused (player quits and resume later)
             generic info are also sent
     * application_focused_false -> player is using other apps and doesn't focus on the game anymore
             generic info are also sent
     * application_focused_on -> player is now focusing on the game again
     */

    public GameManager gameManager;
    public PlayerController player;
    public GameObject levelsContainer;
    int numberOfLevels;
    public GameObject[] levels;
    public int levelIndex;
    /// <summary>
    /// Points earned in the current attempt at the current level. It is reset on each training
    /// collision and on each level change, and it sets the boss eye's size.
    /// </summary>
    public int internalCounter;
    public BonusManager bonusManager; 
    public Color[] colors;
    public GameObject[,] categorizedLevels;
    public int[] categorizedLevelIndexes;
    public bool isInBossMode;
    public bool isInBonusMode;
    /// <summary>
    /// The bonus phase is over when disappeared plus collected equals bonusCoinsToCollect. This
    /// class resets these counts but never sets the target.
    /// </summary>
    public int bonusCoinsDisappeared;
    public int bonusCoinsToCollect;
    public int bonusCoinsCollected;
    /// <summary>
    /// Counts training collisions on this level. It is reported as tries, and at five it offers the
    /// change-level button.
    /// </summary>
    public int livesLostInCurrentLevel;
    public BackgroundMusicManager backgroundMusicManager;
    public SFXManager sfxManager;
    public GameObject bossFloorLine;
    public SpriteRenderer floorSprite;
    public bool isFirstJumpDone;
    public GameObject bossEye;

    /// <summary>
    /// The first two are the boss levels that unlock the shop and arcade mode. Each popup appears
    /// when the bonus phase ends and the next level is the index plus one, for example level 5
    /// after index 4.
    /// </summary>
    private int indexShowPopup1 = 4, 
                indexShowPopup2 = 9,
                indexShowPopup3 = 14,
                indexShowPopup4 = 39;

    /// <summary>
    /// Read from PlayerPrefs once in Start, where a missing key reads as 0. Later PlayerPrefs
    /// writes in the same session do not change these fields, so the unlock popup still appears
    /// right after the boss that sets the preference.
    /// </summary>
    private int isShopUnlocked;
    private int isArcadeModeUnlocked;

    private float timeGameStart;
    private float timeLevelStart;

    /// <summary>
    /// Points per level. Level n starts with a score of n times this value, and the value is also
    /// the progress bar's full length.
    /// </summary>
    public int changeObstacleNumber = 10;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        player = FindObjectOfType<PlayerController>();
        timeGameStart = Time.time;
        // This must run before GoToLastSavedLevel, because it fills the levels array that every
        // loading method indexes.
        _SetupLevels();
        gameManager.HideBossFightText(false);
        gameManager.HideBossDefeatedText(false);
        gameManager.HideChangeLevelButton(false);
        gameManager.HideBonusCompletedText(false);
        gameManager.HideTutorialText1(false);
        bossFloorLine.SetActive(false);
        isShopUnlocked = PlayerPrefs.GetInt("shop");
        isArcadeModeUnlocked = PlayerPrefs.GetInt("arcadeMode");
        bossEye.SetActive(false);

        GoToLastSavedLevel();
    }

    void Update()
    {
        // Skip level:
        if (Input.GetKeyDown(KeyCode.N))
        {
            // Clearing the flag first makes any later EndBonusMode call do nothing.
            isInBonusMode = false;
            SkipLevel();
        }
    }


    /// <summary>
    /// Arcade resumes at the saved arcade level when it is above zero, and training resumes at the
    /// chosen level. A chosen level of 0 fails the &gt; 0 test and falls through to the tutorial,
    /// as does a saved arcade level of 0.
    /// </summary>
    void GoToLastSavedLevel()
    {
        int levelStartIndex = -1;
        if (gameManager.gameMode == (int)GameManager.GameMode.ARCADE && gameManager.playerSavedData.lastArcadeLevelReached > 0)
            levelStartIndex = gameManager.playerSavedData.lastArcadeLevelReached;
        else if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING && gameManager.chosenLevel != -1)
            levelStartIndex = gameManager.chosenLevel;

        if (levelStartIndex > 0)
        {
            gameManager.tutorialPassed = true; // Tutorial has already been seen, skip to level chosen.
            isFirstJumpDone = true;
            // If the current level is not a boss, LoadNextLevel takes the newIndex branch and
            // jumps to levelStartIndex without sending a level-passed event.
            LoadNextLevel(false, levelStartIndex);

            AE_GameResumed();
            // Runs after LoadNextLevel has set levelIndex, so it reports the chosen start level.
            AE_LevelChosen();
        }
        else if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING)
        {
            AE_GameStarted();
            ShowTutorial();
        }
        else if (gameManager.gameMode == (int)GameManager.GameMode.ARCADE)
        {
            AE_GameStarted();
            _LoadLevel();
        }
    }

    void ShowTutorial()
    {
        gameManager.tutorialPassed = false;
        isFirstJumpDone = false;
        // Invoke with zero delay runs ShowTutorialText1 through Unity's invoke queue rather than
        // calling it directly. The name string must match the method name.
        Invoke("ShowTutorialText1", 0f);
    }

    void ShowTutorialText1()
    {
        gameManager.ShowTutorialText1();
    }

    public void HandlePlayerAndEnemyCollision()
    {
        // Clearing isEnemyMoving first means only the first collision is handled until something
        // sets the flag again.
        if (gameManager.isEnemyMoving && gameManager.isGameStarted)
        {
            gameManager.isEnemyMoving = false;
            if (isInBossMode)
            {
                bossEye.GetComponent<BossEye>().OpenEye(0.5f);
            }

            // In arcade mode the run ends: the saved level resets to 0 and the game-over screen
            // appears 2 seconds later.
            if (gameManager.gameMode == (int)GameManager.GameMode.ARCADE)
            {
                AE_LevelFailed();

                PlayArcadeDieSound();
                gameManager.PauseMusic();
                gameManager.soundManager.StopCurrentBossSoundscape();
                levels[levelIndex].GetComponent<LevelController>().Die();
                gameManager.SaveLastReachedLevel(0);
                Invoke("_ShowGameOverScreen", 2f);
            }
            else if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING)
            {
                if (isInBossMode)
                {
                    gameManager.soundManager.PlayBossHitSound();
                }
                else
                {
                    PlayTrainingDieSound();
                }

                // Training restarts the attempt by taking away the points scored in it. For
                // example, a score of 37 with internalCounter 7 becomes 30.
                gameManager.SetScore(gameManager.score - internalCounter, true);
                internalCounter = 0;
                gameManager.UpdateProgressBar(internalCounter, changeObstacleNumber, false);
                levels[levelIndex].GetComponent<LevelController>().BackToStartPosition();
                livesLostInCurrentLevel++;

                // After five collisions on one level a change-level button is offered, except on
                // the last level.
                if (livesLostInCurrentLevel >= 5 && levelIndex < GameManager.NUMBER_OF_LEVELS - 1)
                {
                    gameManager.ShowChangeLevelButton();
                }
            }
        }
    }

    public void SkipLevel()
    {
        AE_LevelSkipped();
        
        LoadNextLevel();
    }

    /// <summary>
    /// When the current level is a boss and the call is not from the bonus phase, the boss is
    /// beaten: unlocks are stored, the next index is saved, and the bonus phase starts, or on the
    /// last level the boss explodes. levelIndex is not advanced in that case. Otherwise the level
    /// changes to newIndex or to the next one. EndBonusMode later calls back here with
    /// fromBonusMode set to true to finish the boss step.
    /// </summary>
    public void LoadNextLevel(bool fromBonusMode = false, int newIndex = -1)
    {
        if (!fromBonusMode && levels[levelIndex].GetComponent<LevelController>().levelType == LevelController.LevelType.Boss)
        {
            if (levelIndex == indexShowPopup1)
            {
                AE_Unlocked("shop");
                PlayerPrefs.SetInt("shop", 1);
            }
            if (levelIndex == indexShowPopup2)
            {
                AE_Unlocked("arcade_mode");
                PlayerPrefs.SetInt("arcadeMode", 1);
            }


            // Saves the level after the boss, so a resumed arcade run skips the beaten boss.
            gameManager.SaveLastReachedLevel(levelIndex + 1);
            if (levelIndex == GameManager.NUMBER_OF_LEVELS - 1)
                BossDefeated(false);
            else
                BossDefeated();
        }
        else
        {
            DisableCurrentLevel();
            if (newIndex != -1)
            {
                levelIndex = newIndex;
            }
            else
            {
                AE_LevelPassed();
                // AE_LevelPassed runs before this increment, so it reports the level just passed.
                levelIndex++;
            }
            
            

            // The score restarts at the level's base value. For example, levelIndex 5 gives 50
            // with changeObstacleNumber 10.
            gameManager.SetScore(levelIndex * changeObstacleNumber, false);
            gameManager.SaveLastReachedLevel(levelIndex);

            if (fromBonusMode)
            {
                BonusModeEnded();

                // At most one popup is scheduled. Only the final else schedules _LoadLevel, so
                // this method does not load the level when a popup is shown.
                if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING && isShopUnlocked == 0 && levelIndex == indexShowPopup1 + 1)
                    Invoke("ShowUnlockCanvas1", 1f);
                else if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING && isArcadeModeUnlocked == 0 && levelIndex == indexShowPopup2 + 1)
                    Invoke("ShowUnlockCanvas2", 1f);
                else if (!PlayerPrefs.HasKey("rateUsPopupShown") &&  gameManager.gameMode == (int)GameManager.GameMode.TRAINING && levelIndex == indexShowPopup3 + 1)
                    Invoke("ShowUnlockCanvas3", 1f);
                else if (!PlayerPrefs.HasKey("rateUsPopupShown2") &&  gameManager.gameMode == (int)GameManager.GameMode.TRAINING && levelIndex == indexShowPopup4 + 1)
                    Invoke("ShowUnlockCanvas4", 1f);
                else
                    Invoke("_LoadLevel", 3f);
            }
            else if (levels[levelIndex].GetComponent<LevelController>().levelType == LevelController.LevelType.Boss)
            {
                StartBossMode();
                // The 2.5 second delay gives the boss intro time to play before the level appears.
                Invoke("_StartBossMode", 2.5f);
            }
            else
            {
                _LoadLevel();
            }

            // These resets run after the branches, so the new level starts with an empty progress
            // bar and no lives lost.
            internalCounter = 0;
            livesLostInCurrentLevel = 0;
            gameManager.UpdateProgressBar(internalCounter, changeObstacleNumber, true);
            gameManager.HideChangeLevelButton(false);
        }
    }

    /// <summary>
    /// First half of the boss intro, which switches visuals and sound to the boss. _StartBossMode
    /// runs 2.5 seconds later to open the eye, start the boss music and show the level.
    /// </summary>
    public void StartBossMode()
    {
        backgroundMusicManager.FadeOutMusic();
        PlaySwitchOffSound();
        bossEye.SetActive(true);
        bossEye.GetComponent<BossEye>().MakeEyeVisible();
        bossFloorLine.SetActive(true);
        floorSprite.enabled = false;
        gameManager.SetupBossBackground();
        sfxManager.ShowBossFX();
        isInBossMode = true;
        gameManager.ShowBossFightText();
        PlayBossAppearSound();
    }

    void _StartBossMode()
    {
        isInBossMode = true;
        bossEye.GetComponent<BossEye>().OpenEye(2f);
        gameManager.HideBossFightText();
        PlayBossMusic();
        _LoadLevel();
    }

    public void BossDefeated(bool loadBonusMode = true)
    {
        // With loadBonusMode true, the normal floor and backgrounds return and the bonus phase
        // starts. With false, as for the last boss, the eye explodes and every level is hidden.
        bossEye.GetComponent<BossEye>().CloseEye();
        if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING)
            gameManager.CheckAchievements("jumps_training", gameManager.score);
        backgroundMusicManager.FadeOutMusic();
        isInBossMode = false;
        if (loadBonusMode)
        {
            bossFloorLine.SetActive(false);
            floorSprite.enabled = true;
            gameManager.SetupBackgrounds();
            StartBonusMode();
        }
        else
        {
            bossEye.GetComponent<BossEye>().Explode();
            _DisableAllLevels();
        }
    }

    /// <summary>
    /// Sets levelIndex to NUMBER_OF_LEVELS before loading, so the level container needs a child at
    /// that index.
    /// </summary>
    public void LoadEnding()
    {
        AE_LevelPassed();

        bossFloorLine.SetActive(false);
        floorSprite.enabled = true;
        gameManager.SetupBackgrounds();
        levelIndex = GameManager.NUMBER_OF_LEVELS;
        _LoadLevel();
    }

    public void StartBonusMode()
    {
        // The text appears after 1 second and the coins after 2.5 seconds. The coin counters are
        // reset when the coins spawn.
        PlaySwitchOnSound();
        _DisableAllLevels();
        isInBonusMode = true;
        
        bossEye.SetActive(false);
        Invoke("_ShowBonusModeText", 1f);
        Invoke("_StartBonusMode", 2.5f);
    }

    void _ShowBonusModeText()
    {
        sfxManager.ShowBonusFX();
        backgroundMusicManager.PlayBonusMusic();
        gameManager.ShowBossDefeatedText();
    }

    void _StartBonusMode()
    {
        bonusManager.SpawnGroupOfCoins();
        bonusCoinsDisappeared = 0;
        bonusCoinsCollected = 0;
    }

    public void BonusModeEnded()
    {
        // The music returns 1.5 seconds later through _ReplayBackgroundMusic.
        backgroundMusicManager.StopBonusMusic();
        PlayGoodVoiceSound();
        gameManager.ShowBonusCompletedText();
        isInBonusMode = false;
        Invoke("_ReplayBackgroundMusic", 1.5f);
    }

    void ShowUnlockCanvas1()
    {
        // Sets the cached flag so this popup is not offered again this session. The preference
        // itself was stored when the boss was beaten.
        isShopUnlocked = 1;
        gameManager.ShowUnlockCanvas1();
    }

    void ShowUnlockCanvas2()
    {
        isArcadeModeUnlocked = 1;
        gameManager.ShowUnlockCanvas2();
    }

    void ShowUnlockCanvas3()
    {
        // Unlike the unlock popups, the rate-us popups store their own preference key, which
        // LoadNextLevel checks with HasKey.
        PlayerPrefs.SetInt("rateUsPopupShown", 1);
        gameManager.ShowUnlockCanvas3();
    }

    void ShowUnlockCanvas4()
    {
        PlayerPrefs.SetInt("rateUsPopupShown2", 1);
        gameManager.ShowUnlockCanvas4();
    }



    public void _ReplayBackgroundMusic()
    {
        // levelIndex has already advanced when this runs, for example to 5 after the boss at 4.
        // Odd indexes resume the current track and its effects, and even indexes start the next
        // track.
        if ((levelIndex) % 2 == 0)
        {
            backgroundMusicManager.StartNextTrack(false);
        }
        else
        {
            backgroundMusicManager.ResumeCurrentTrack();
            sfxManager.ShowCurrentFX();
        }
    }

    public void ToggleBackgroundSFX()
    {
        // Flips the background effects object between active and inactive.
        sfxManager.gameObject.SetActive(!sfxManager.gameObject.activeInHierarchy);
    }

    public bool AreAllCoinsCollectedOrDisappeared()
    {
        // True only when the sum equals the target exactly. With a target of 0, as after
        // EndBonusMode, it is true once both counts are 0.
        if (bonusCoinsDisappeared + bonusCoinsCollected == bonusCoinsToCollect)
        {
            return true;
        }
        return false;
    }

    public void EndBonusMode()
    {
        // The flag guard stops repeated calls from advancing more than one level. Counters and
        // coins are cleared before LoadNextLevel(true) finishes the boss step.
        if (isInBonusMode)
        {
            bonusCoinsDisappeared = 0;
            bonusCoinsCollected = 0;
            bonusCoinsToCollect = 0;
            isInBonusMode = false;
            bonusManager.RemoveAllCoins();
            LoadNextLevel(true);
        }
    }

    public void UpdateBossEye()
    {
        if (isInBossMode)
        {
            // The eye's size follows the points scored in the current attempt.
            bossEye.GetComponent<BossEye>().UpdateSize(internalCounter);
        }
    }

    public void PlayBossMusic()
    {
        backgroundMusicManager.PlayBossMusic();
    }

    public void PlayTrainingDieSound()
    {
        gameManager.soundManager.PlayTrainingCollisionSound();
    }

    public void PlayArcadeDieSound()
    {
    }

    public void PlayBossAppearSound()
    {
        // Looks up the GameManager here in case this runs before Start has assigned it.
        if (gameManager == null)
            gameManager = FindObjectOfType<GameManager>();

        if (gameManager.isGameStarted)
            gameManager.soundManager.PlayBossAppearSound(1f, 1f);
    }

    public void PlayBossSound()
    {
        if (gameManager.isGameStarted)
            gameManager.soundManager.PlayBossWheelSound();
    }

    public void PlaySwitchOnSound()
    {
        gameManager.soundManager.PlayBossSwitchOnSound();
    }

    public void PlaySwitchOffSound()
    {
        gameManager.soundManager.PlayBossSwitchOffSound();
    }

    public void PlayGoodVoiceSound()
    {
        gameManager.soundManager.PlayBonusModeEndedSound();
    }

    void _ShowGameOverScreen()
    {
        gameManager.soundManager.PlayGUISound2();
        gameManager.ArcadeGameOver();
    }

    public void DisableCurrentLevel()
    {
        levels[levelIndex].SetActive(false);
    }

    public void _LoadLevel()
    {
        // Hides every level before showing one, so only levels[levelIndex] is active. The
        // analytics level timer restarts here.
        _DisableAllLevels();
        levels[levelIndex].SetActive(true);
        timeLevelStart = Time.time;
    }

    void _SetupLevels()
    {
        // Array to store the indexes of the categorized levels:
        categorizedLevelIndexes = new int[6];

        // First we activate all the levels (so they can be found by GetChild()):
        foreach (Transform child in levelsContainer.transform)
        {
            child.gameObject.SetActive(true);
        }

        // Now we categorize and store the levels in a 2dim array
        categorizedLevels = new GameObject[6, levelsContainer.transform.childCount];

        // We store all levels in a standard order
        numberOfLevels = levelsContainer.transform.childCount;  // Get number of available levels and store in numberLevels
        levels = new GameObject[numberOfLevels];    // init array size of numberLevels
        // Children are stored in hierarchy order, so a level's index is its sibling position under
        // the container. All of them are left inactive afterwards.
        for (int i = 0; i < numberOfLevels; i++)
        {
            levels[i] = levelsContainer.transform.GetChild(i).gameObject;
        }

        _DisableAllLevels();
    }

    void _DisableAllLevels()
    {
        for (int i = 0; i < numberOfLevels; i++)
        {
            levels[i].SetActive(false);
        }
    }

    // Update UI Progress Bar
    void _UpdateProgressBar(bool reset)
    {
        gameManager.UpdateProgressBar(internalCounter, changeObstacleNumber, reset);
    }


    //ANALYTICS

    string GetGameModeString()
    {
        if (gameManager.gameMode == (int)GameManager.GameMode.ARCADE)
        {
            return "arcade";
        }
        else if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING)
        {
            return "training";
        }

        // For any other mode the empty string makes event names begin with the underscore, as in
        // _mode_started.
        return string.Empty;
    }

    public float TimeSinceWhenGameStarted()
    {
        return Time.time - timeGameStart;
    }

    public float TimeSinceWhenLevelStarted()
    {
        // timeLevelStart is set only in _LoadLevel. Before the first load it is 0, so this returns
        // the time since startup.
        return Time.time - timeLevelStart;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            AE_ApplicationPaused();
        }

    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Unity calls this with the new focus state, and each change sends one of two events.
        if (!hasFocus)
        {
            AE_ApplicationFocusOff();
        }
        else
        {
            AE_ApplicationFocusOn();
        }
    }

    void AE_GameStarted()
    {
        AnalyticsEvent.Custom(GetGameModeString() + "_mode_started");
    }

    void AE_GameResumed()
    {
        AnalyticsEvent.Custom(GetGameModeString() + "_mode_resumed");
    }

    void AE_LevelPassed()
    {
        AnalyticsEvent.Custom(GetGameModeString() + "_level_passed", new Dictionary<string, object>
            {
                { "level", levelIndex},
                { "tries", livesLostInCurrentLevel},
                { "time_since_when_game_started",  TimeSinceWhenGameStarted()},
                { "time_since_when_level_started", TimeSinceWhenLevelStarted()}
            }
        );
    }

    void AE_LevelFailed()
    {
        AnalyticsEvent.Custom(GetGameModeString() + "_level_failed", new Dictionary<string, object>
            {
                { "level", levelIndex},
                { "tries", livesLostInCurrentLevel},
                { "time_since_when_game_started",  TimeSinceWhenGameStarted()},
                { "time_since_when_level_started", TimeSinceWhenLevelStarted()}
            }
        );
    }

    void AE_LevelSkipped()
    {
        AnalyticsEvent.Custom(GetGameModeString() + "_level_skipped", new Dictionary<string, object>
            {
                { "level", levelIndex},
                { "tries", livesLostInCurrentLevel},
                { "time_since_when_game_started",  TimeSinceWhenGameStarted()},
                { "time_since_when_level_started", TimeSinceWhenLevelStarted()}
            }
        );
    }

    void AE_LevelChosen()
    {
        AnalyticsEvent.Custom(GetGameModeString() + "_level_chosen", new Dictionary<string, object>
            {
                { "level", levelIndex},
            }
        );
    }

    void AE_Unlocked(string str)
    {
        AnalyticsEvent.Custom("unlocked_" + str);
    }

    void AE_ApplicationPaused()
    {
        AnalyticsEvent.Custom("application_paused", new Dictionary<string, object>
            {
                { "level", levelIndex},
                { "tries", livesLostInCurrentLevel},
                { "time_since_when_game_started",  TimeSinceWhenGameStarted()},
                { "time_since_when_level_started", TimeSinceWhenLevelStarted()}
            }
        );
    }

    void AE_ApplicationFocusOff()
    {
        AnalyticsEvent.Custom("application_focused_false", new Dictionary<string, object>
            {
                { "level", levelIndex},
                { "tries", livesLostInCurrentLevel},
                { "time_since_when_game_started",  TimeSinceWhenGameStarted()},
                { "time_since_when_level_started", TimeSinceWhenLevelStarted()}
            }
        );
    }

    void AE_ApplicationFocusOn()
    {
        // Sends only level and tries, without the two timings.
        AnalyticsEvent.Custom("application_focused_on", new Dictionary<string, object>
            {
                { "level", levelIndex},
                { "tries", livesLostInCurrentLevel}
            }
        );
    }
}
