/*
 * Central controller for the game: it holds the session state (mode, score, coins, best scores)
 * and the saved PlayerData record, and it drives the menus, popups, text labels and analytics
 * events. Start loads the saved data through Persistency, fills any null lists, fades the screen
 * and shows the start menu. StartGame fades into the "Game" transition, and BackToTitleScreen,
 * GameOver and ArcadeGameOver lead back to the title. Changes to coins, achievements, skins, best
 * scores and reached levels go into playerSavedData and are saved with Persistency.Save straight
 * away. Pausing and some popups freeze gameplay by setting Time.timeScale to 0, and the matching
 * resume paths set it back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System;

/// <summary>
/// MonoBehaviour that the UI buttons and gameplay code call into. Most members only act on the
/// canvases, labels and components assigned in the Inspector, and many of them use GetComponent for
/// Leaderboard, SoundManager and AchievementManager on the same GameObject.
/// </summary>
public class GameManager : MonoBehaviour
{
    public const int NUMBER_OF_LEVELS = 50;

    /// <summary>
    /// Values start at 1 and are stored as plain ints in gameMode, so every check casts the enum
    /// member to int before comparing.
    /// </summary>
    public enum GameMode { ARCADE = 1, TRAINING = 2 }

    public bool isGameStarted = false;
    public int score = 0;
    public int arcadeBestScore = 0;
    public int trainingBestScore = 0;
    /// <summary>
    /// Mirror of playerSavedData.coins for this session. The coin labels read playerSavedData.coins
    /// directly, and UpdateSavedData resets this field to 0.
    /// </summary>
    public int inGameCoins = 0;
    /// <summary>
    /// Holds a GameMode value as an int. A value other than 1 or 2 matches no branch in
    /// SetupBackgrounds, ShowStartMenu or UpdateSavedData, so those methods leave things unchanged.
    /// </summary>
    public int gameMode = (int)GameMode.TRAINING;
    /// <summary>
    /// LoadTrainingLevel sets this just before StartGame, and nothing in this class puts it back to
    /// -1.
    /// </summary>
    public int chosenLevel = -1; // -1 = not defined, go to main menu, other value = jump to chosen training level

    public Camera mainCamera;

    public PlayerController player;
    public GameObject adsManager;
    public SoundManager soundManager;
    public TenjinManager tenjinManager;
    public TouchControls touchControls;
    public TransitionRect transitionRect;
    public ProgressBar progressBar;

    public GameObject startScreenCanvas;
    public GameObject mainGameCanvas;
    public GameObject watchAdCanvas;
    public GameObject pauseMenuCanvas;
    public GameObject optionsMenuCanvas;
    public GameObject shopMenuCanvas;
    public GameObject gameOverMenuCanvas;
    public GameObject leaderboardCanvas;
    public GameObject achievementsPopupsCanvas;
    public GameObject achievementsListCanvas;
    public GameObject chooseTrainingLevelCanvas;
    public GameObject creditsCanvas;
    public GameObject purchasesCanvas;
    public GameObject termsOfServicesCanvas;
    public GameObject unlockCanvas1;
    public GameObject unlockCanvas2;
    public GameObject unlockCanvas3;
    public GameObject unlockCanvas4;
    public GameObject changeLevelButton;
    public GameObject switchToArcadeButton;
    public GameObject switchToTrainingButton;
    public GameObject trainingModeLayer;
    public GameObject arcadeModeLayer;
    public GameObject confirmPlayPopup;
    public GameObject arcadeModeRulesCanvas;
    public GameObject shopButton;
    public GameObject goToArcadeModeButton;
    public GameObject playArcadeButton;

    public Text scoreText;
    public Text bestScoresText;
    public Text coinsText;
    public Text coinsTextTitle;
    public Text coinsTextShop;
    public Text coinsTextPurchases;
    public Text coinsArcadeModePopup;
    public Text arcadeBestScoreText;
    public Text arcadeFinalScoreText;
    public Text tutorialText1;
    public Text bossFightText;
    public Text bossDefeatedText;
    public Text bonusModeCompletedText;
    public GameObject titleTextObject;
    public Text startMenuCoinsText;
    
    /// <summary>
    /// The saved record shared by all save paths. Start assigns it and DeleteGameData replaces it,
    /// and each change is written back with Persistency.Save.
    /// </summary>
    public PlayerData playerSavedData;
    
    /// <summary>
    /// Template text taken from arcadeBestScoreText in Start. It holds the _sc_ and _pe_
    /// placeholders, so UpdateBestScoreTexts can fill them in again on every call instead of
    /// working on text that was already filled in.
    /// </summary>
    private string bestScoreStringStart;
    public Color arcadeModeBackgroundColor;
    public Color practiceModeBackgroundColor;
    public Color bossBackgroundColor;
    public bool tutorialPassed = false;
    /// <summary>
    /// Gates IncreaseScore. Only ResetScore sets it in this class, and it sets it to true.
    /// </summary>
    public bool isEnemyMoving;

    void Awake()
    {
        // Caps rendering at 30 frames per second.
        Application.targetFrameRate = 30;
        // Runs in Awake, so the terms canvas is dealt with before any Start method runs.
        termsOfServicesCanvas.GetComponent<TermsOfService>().HandleCanvas();
    }

    // Use this for initialization
    void Start ()
    {
        // Both the transition object and its parent must be active, or the FadeOut call below has
        // nothing visible to animate.
        transitionRect.transform.parent.gameObject.SetActive(true);
        transitionRect.gameObject.SetActive(true);

        confirmPlayPopup.SetActive(false);

        // Loading comes first because everything below reads playerSavedData, and ResetupLists
        // must fill its lists before they are counted or scanned.
        playerSavedData = Persistency.Load();

        inGameCoins = playerSavedData.coins;
        arcadeBestScore = playerSavedData.arcadeBestScore;
        trainingBestScore = playerSavedData.trainingBestScore;

        ResetupLists();

        transitionRect.FadeOut(string.Empty);
        ShowStartMenu();

        // get leaderboard
        GetComponent<Leaderboard>().GetLeaderboard();

        /////
        soundManager = GetComponent<SoundManager>();

        PrintBoughtItems();

        // The template is captured here, before the first UpdateBestScoreTexts call replaces the
        // placeholders in the label.
        bestScoreStringStart = arcadeBestScoreText.text;
        UpdateCoinsText();
    }

    /// <summary>
    /// Starts a session by asking the transition to fade into "Game". It then shows the ad banner
    /// and an empty progress bar: 0 / 10 gives a fill of 0.
    /// </summary>
    public void StartGame()
    {
        transitionRect.FadeIn("Game");
        
        adsManager.GetComponent<AdsManager>().LoadIronSrcBanner();
        progressBar.Show();
        UpdateProgressBar(0, 10, false);
    }

    /// <summary>
    /// The level is disabled and the sounds are stopped before the analytics event is sent. The
    /// event reads the level index and timings from GameplayManager, so it has to be sent before
    /// BackToTitleScreen fades away.
    /// </summary>
    public void ExitMainGame()
    {
        FindObjectOfType<GameplayManager>().DisableCurrentLevel();

        soundManager.StopAllSounds();
        soundManager.PlayGUISound2();

        /////////////////////////////////////////////////
        // ANALYTICS EVENT
        AE_ExitGame();
        /////////////////////////////////////////////////

        BackToTitleScreen();
    }

    public void BackToTitleScreen()
    {
        adsManager.GetComponent<AdsManager>().HideIronSrcBanner();
        // Cleared before ResumeGame, so that ResumeMusic, which only acts while a game is started,
        // does not restart the gameplay music on the title screen.
        isGameStarted = false;

        confirmPlayPopup.SetActive(false);

        // Restores Time.timeScale to 1 and hides the pause menu, in case the player left from a
        // paused state.
        ResumeGame();

        transitionRect.FadeIn("Title");
        
        // Searched for again at this point and null-checked, because no PlayerController may be
        // present.
        player = FindObjectOfType<PlayerController>();
        if ( player != null )
            player.EquipSkin();

        shopButton.GetComponent<UnlockableObject>().CheckStatus(); // check if it's unlocked
        goToArcadeModeButton.GetComponent<UnlockableObject>().CheckStatus();
    }
    
    public void BackToTitleScreenWithArcadeModeOn()
    {
        // Passing false makes SwitchToArcadeMode play its lights-off sound.
        BackToTitleScreen();
        SwitchToArcadeMode(false);
    }

    /// <summary>
    /// In arcade mode the last level is overwritten, even with a lower value, so ResetProgress can
    /// put it back to 0. In training mode the value only ever grows: with a max of 7, saving 5 or 0
    /// leaves it at 7.
    /// </summary>
    public void SaveLastReachedLevel(int levelIndex)
    {
        if (gameMode == (int)GameMode.ARCADE)
        {
            playerSavedData.lastArcadeLevelReached = levelIndex;
        }
        else
        {
            if (levelIndex > playerSavedData.maxLevelTrainingReached)
            {
                playerSavedData.maxLevelTrainingReached = levelIndex;
            }
        }

        Persistency.Save(playerSavedData);
    }

    public void StartGameMode(int newMode)
    {
        gameMode = newMode;
        StartGame();
    }

    /// <summary>
    /// Saves the best and last scores for the current mode before returning to the title.
    /// </summary>
    public void GameOver()
    {
        UpdateSavedData();
        BackToTitleScreen();
    }

    /* PAUSE AND RESUME */
    public void PauseGame()
    {
        // Time.timeScale 0 stops time-scaled movement and Invoke timers until ResumeGame sets it
        // back to 1.
        Time.timeScale = 0f;

        pauseMenuCanvas.SetActive(true);
        pauseMenuCanvas.GetComponent<AnimatedCanvas>().Show();
        soundManager.PlayGUISound1();
        soundManager.PlayPauseSound();
        
        PauseMusic();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;

        // Null-checked because soundManager is only fetched late in Start, and ResumeGame can run
        // through BackToTitleScreen.
        if (soundManager != null)
            soundManager.PlayGUISound2();

        // Hide is only called on a pause menu that is showing.
        if (pauseMenuCanvas.activeInHierarchy)
        {
            pauseMenuCanvas.GetComponent<AnimatedCanvas>().Hide();
        }

        ResumeMusic();
    }

    public void PauseMusic()
    {
        // Music is only paused or resumed while a game is running, so the menus can call these
        // freely.
        if (isGameStarted)
            FindObjectOfType<BackgroundMusicManager>().PauseMusic();
    }

    public void ResumeMusic()
    {
        if (isGameStarted)
            FindObjectOfType<BackgroundMusicManager>().ResumeMusic();
    }

    /////////////
    // SCORE
    /////////////
    public void IncreaseScore()
    {
        // Points only count while isEnemyMoving is true, which ResetScore sets.
        if (isEnemyMoving)
        {
            score++;
            UpdateScoreTexts();
            
            if (scoreText != null)
                scoreText.gameObject.GetComponent<Animator>().Play("ScorePositive");
        }
    }

    /// <summary>
    /// The negative animation is optional, so resets (for example ResetProgress passing 0, false)
    /// update the label silently.
    /// </summary>
    public void SetScore(int newScore, bool playNegativeAnimation)
    {
        if (scoreText != null && playNegativeAnimation)
            scoreText.gameObject.GetComponent<Animator>().Play("ScoreNegative");
        
        score = newScore;
        UpdateScoreTexts();
    }
    /////////////

    
    public void UpdateProgressBar(int internalCounter, float changeObstacleNumber, bool reset)
    {
        // The fill ratio is counter over changeObstacleNumber, worked out in float because the
        // divisor is a float. For example 4 / 10 gives 0.4.
        progressBar.UpdateBar(internalCounter / changeObstacleNumber, reset);
    }

    public void HideProgressBar()
    {
        progressBar.Hide();
    }

    /// <summary>
    /// Clears the reached level and the score, then restarts. Training starts again straight away,
    /// while arcade goes back through the coin popup, so each new arcade run has to be paid for
    /// again.
    /// </summary>
    public void ResetProgress()
    {
        SaveLastReachedLevel(0);
        SetScore(0, false);

        // restart the timer
        Time.timeScale = 1f;

        if (gameMode == (int)GameMode.TRAINING)
        {
            StartGame();
        }
        else
        {
            ShowArcadeModePopup();
        }
    }
    
    public void SetupBackgrounds()
    {
        // Only the two known modes set a colour. Any other value keeps the camera's current
        // background.
        if (gameMode == (int)GameMode.ARCADE)
        {
            mainCamera.backgroundColor = arcadeModeBackgroundColor;
        }
        else if (gameMode == (int)GameMode.TRAINING)
        {
            mainCamera.backgroundColor = practiceModeBackgroundColor;
        }
    }
    
    public void SetupBossBackground()
    {
        mainCamera.backgroundColor = bossBackgroundColor;
    }

    public void ToggleBackgroundEffects()
    {
        FindObjectOfType<GameplayManager>().ToggleBackgroundSFX();
    }
    
    /// <summary>
    /// Decides what the play button does. In arcade mode with saved progress it shows the confirm
    /// popup. In training mode with a max level above 0 it opens the level chooser, listing levels
    /// up to that max. Otherwise training starts directly and arcade shows the rules and coin
    /// popup.
    /// </summary>
    public void ShowConfirmPopup()
    {
        if (gameMode == (int)GameMode.ARCADE && playerSavedData.lastArcadeLevelReached > 0)
        {
            soundManager.PlayGUISound1();
            confirmPlayPopup.SetActive(true);
            confirmPlayPopup.GetComponent<AnimatedCanvas>().Show();
        }
        else if (gameMode == (int)GameMode.TRAINING && playerSavedData.maxLevelTrainingReached > 0)
        {
            soundManager.PlayGUISound1();
            chooseTrainingLevelCanvas.SetActive(true);
            chooseTrainingLevelCanvas.GetComponent<AnimatedCanvas>().Show();
            int maxLevelSoFar = playerSavedData.maxLevelTrainingReached;
            chooseTrainingLevelCanvas.GetComponent<ChooseLevelMenu>().GenerateItems(maxLevelSoFar);
        }
        else
        {
            if (gameMode == (int)GameMode.TRAINING)
            {
                StartGame();
            }
            else if (gameMode == (int)GameMode.ARCADE)
            {
                ShowArcadeModePopup();
            }
        }
    }
    
    /// <summary>
    /// Entry costs 25 coins, the same threshold UpdateArcadeModeButtonStatus uses to enable the
    /// play button. With 30 coins the player is left with 5 and the game starts. Below 25 the
    /// method does nothing.
    /// </summary>
    public void StartArcadeMode()
    {
        // check if player has enough coins
        if (playerSavedData.coins >= 25)
        {
            soundManager.PlayBuySound();
            playerSavedData.coins -= 25;
            Persistency.Save(playerSavedData);
            UpdateCoinsText();

            StartGame();
        }
    }

    public void HideConfirmPopup()
    {
        soundManager.PlayGUISound2();
        confirmPlayPopup.GetComponent<AnimatedCanvas>().Hide();
    }

    public void ShowChangeLevelButton()
    {
        if (!changeLevelButton.activeInHierarchy)
        {
            changeLevelButton.SetActive(true);
        }
    }

    public void HideChangeLevelButton(bool withAnimation = true)
    {
        changeLevelButton.SetActive(false);
    }

    public void ShowTutorialText1()
    {
        tutorialText1.gameObject.SetActive(true);
        tutorialText1.enabled = true;
        tutorialText1.GetComponent<AnimatedEntry>().Show();
    }

    /// <summary>
    /// Without animation only the Text component is disabled and the GameObject stays active.
    /// ShowTutorialText1 switches both back on.
    /// </summary>
    public void HideTutorialText1(bool withAnimation = true)
    {
        if (withAnimation)
        {
            tutorialText1.GetComponent<AnimatedEntry>().Hide();
        }
        else
        {
            tutorialText1.enabled = false;
        }
    }

    public void ShowBossFightText()
    {
        bossFightText.gameObject.SetActive(true);
        bossFightText.enabled = true;
        bossFightText.GetComponent<BlinkingText>().Show();
    }

    public void HideBossFightText(bool withAnimation = true)
    {
        if ( withAnimation )
        {
            bossFightText.GetComponent<BlinkingText>().Hide();
        }
        else
        {
            bossFightText.gameObject.SetActive(false);
        }
    }

    public void ShowBossDefeatedText()
    {
        bossDefeatedText.gameObject.SetActive(true);
        bossDefeatedText.GetComponent<AnimatedEntry>().Show();

        // Invoke looks up the method by its name string, so renaming the hide method stops this
        // call from finding it. The 1.5 s delay runs on scaled time and is held back while
        // Time.timeScale is 0.
        Invoke("HideBossDefeatedTextWithAnimation", 1.5f);
    }

    public void HideBossDefeatedTextWithAnimation()
    {
        HideBossDefeatedText(true);
    }

    public void HideBossDefeatedText(bool withAnimation = true)
    {
        if (withAnimation)
        {
            bossDefeatedText.GetComponent<AnimatedEntry>().Hide();
        }
        else
        {
            bossDefeatedText.gameObject.SetActive(false);
        }
    }

    public void ShowBonusCompletedText()
    {
        bonusModeCompletedText.gameObject.SetActive(true);
        bonusModeCompletedText.GetComponent<AnimatedEntry>().Show();

        // Same pattern as the boss text, with a 2 s delay on scaled time.
        Invoke("HideBonusCompletedTextWithAnimation", 2f);
    }

    public void HideBonusCompletedTextWithAnimation()
    {
        HideBonusCompletedText(true);
    }

    public void HideBonusCompletedText(bool withAnimation = true)
    {
        if (withAnimation)
        {
            bonusModeCompletedText.GetComponent<AnimatedEntry>().Hide();
        }
        else
        {
            bonusModeCompletedText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves only the in-game canvas active.
    /// </summary>
    public void SetupMenus()
    {
        HideAllCanvases();
        mainGameCanvas.SetActive(true);
    }

    /// <summary>
    /// Clears the score, unfreezes time and turns scoring back on through isEnemyMoving.
    /// </summary>
    public void ResetScore()
    {
        score = 0;

        // restart the timer
        Time.timeScale = 1f;

        UpdateScoreTexts();
        isEnemyMoving = true;
    }

    // add +500 coins
    public void GrantCoins500()
    {
        GrantCoins(500, "500coins", 1);
    }

    // add +1500 coins
    public void GrantCoins1500()
    {
        GrantCoins(1500, "1500coins", 2);
    }

    // add +3000 coins
    public void GrantCoins3000()
    {
        GrantCoins(3000, "3000coins", 3);
    }

    /// <summary>
    /// Adds the coins, then reports the purchase with a price per coin. Because price is a double,
    /// the division is not integer division: 1 / 500 gives 0.002 per coin.
    /// </summary>
    public void GrantCoins(int coinsToAdd, string productId, double price)
    {
        AddCoins(coinsToAdd);

        double price_per_coin = price / coinsToAdd;
        tenjinManager.CompletedPurchase(productId, "EUR", coinsToAdd, price_per_coin);
    }

    public void AddCoins(int toAdd)
    {
        // Both the session mirror and the saved balance are raised, so the two stay equal after
        // this call.
        inGameCoins += toAdd;
        playerSavedData.coins += toAdd;

        Persistency.Save(playerSavedData);
        UpdateCoinsText();
        // The balance may have crossed the 25-coin threshold, so the arcade play button is
        // refreshed here.
        UpdateArcadeModeButtonStatus();
    }
    /////////////////////////////////////////
    ///

    /* UPDATE TEXTS */
    public void UpdateScoreTexts()
    {
        if ( scoreText != null )
            scoreText.text = "" + score;
    }
    
    public void UpdateBestScoreTexts()
    {
        // The template is restored before each replace, so the placeholders are always found. With
        // a best score of 42, _sc_ becomes "42". _pe_ becomes the leaderboard count when 42 is a
        // key in scores, and "0" otherwise.
        arcadeFinalScoreText.text = "" + score;
        arcadeBestScoreText.text = bestScoreStringStart;
        arcadeBestScoreText.text = arcadeBestScoreText.text.Replace("_sc_", "" + arcadeBestScore);
        if (GetComponent<Leaderboard>().scores.ContainsKey(arcadeBestScore))
        {
            arcadeBestScoreText.text = arcadeBestScoreText.text.Replace("_pe_", "" + GetComponent<Leaderboard>().CountHowManyUsersGotSoFar(arcadeBestScore));
        }
        else
        {
            arcadeBestScoreText.text = arcadeBestScoreText.text.Replace("_pe_", "0");
        }
    }

    public void UpdateCoinsText()
    {
        // Every coin label shows the saved balance, not inGameCoins.
        coinsText.text = "" + playerSavedData.coins;
        coinsTextTitle.text = "" + playerSavedData.coins;
        coinsTextShop.text = "" + playerSavedData.coins;
        coinsTextPurchases.text = "" + playerSavedData.coins;
        coinsArcadeModePopup.text = "" + playerSavedData.coins;
    }

    public void UpdateTexts()
    {
        UpdateBestScoreTexts();
        UpdateCoinsText();
    }

    public void UpdateArcadeModeButtonStatus()
    {
        // Syncs the mirror from the saved balance first, so the check below uses the stored
        // amount.
        inGameCoins = playerSavedData.coins;
        if (inGameCoins < 25)
        {
            playArcadeButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            playArcadeButton.GetComponent<Button>().interactable = true;
        }
    }

    /* PURCHASES */
    public int GetCurrentEquipped()
    {
        return playerSavedData.equippedSkin;
    }

    /// <summary>
    /// Linear scans of the saved lists. The add methods below do not check for duplicates, so an
    /// index can appear more than once without changing these results.
    /// </summary>
    public bool IsAchievementCompleted(int achievementIndex)
    {
        foreach (int savedIndex in playerSavedData.completedAchievements)
        {
            if (achievementIndex == savedIndex)
                return true;
        }

        return false;
    }

    public bool IsAchievementCollected(int achievementIndex)
    {
        foreach (int savedIndex in playerSavedData.collectedAchievements)
        {
            if (achievementIndex == savedIndex)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each call appends the index and credits coinsValue, even for an index already in the list.
    /// IsAchievementCollected is the check for that. Only the saved balance changes, not
    /// inGameCoins.
    /// </summary>
    public void SetAchievementAsCollected(int achievementIndex, int coinsValue)
    {
        playerSavedData.collectedAchievements.Add(achievementIndex);

        playerSavedData.coins += coinsValue;

        Persistency.Save(playerSavedData);
        UpdateCoinsText();
    }

    public void SetAchievementAsCompleted(int achievementIndex)
    {
        playerSavedData.completedAchievements.Add(achievementIndex);

        Persistency.Save(playerSavedData);
    }

    /// <summary>
    /// Works as both buy and equip. For an index not yet owned, it deducts the price, records the
    /// skin and returns "bought" without equipping it. For an owned index it sets it as equipped
    /// and returns "equipped". Either result is saved.
    /// </summary>
    public string SetItemAsBought(int index, int price)
    {
        string outcome = string.Empty;

        // if it's not already bought yet, buy it
        if (!ItemIsAlreadyBought(index))
        {
            playerSavedData.coins -= price;
            playerSavedData.boughtSkins.Add(index);
            outcome = "bought";

            soundManager.PlayBuySound();
        }
        else // else, equip it
        {
            playerSavedData.equippedSkin = index;
            outcome = "equipped";

            soundManager.PlayGUISound1();
        }

        Persistency.Save(playerSavedData);
        UpdateCoinsText();

        return outcome;
    }

    public bool ItemIsAlreadyBought(int index)
    {
        foreach (int i in playerSavedData.boughtSkins)
        {
            if (i == index)
                return true;
        }

        return false;
    }

    public void PrintBoughtItems()
    {
        string log = string.Empty;
        foreach (int i in playerSavedData.boughtSkins)
        {
            log += i + ",";
        }
    }

    /// <summary>
    /// Keeps the best score for the current mode: an arcade best of 12 and a score of 15 gives 15,
    /// while a score of 10 keeps 12. Training also records the last score. timesPlayed rises on
    /// every call, then the data is saved and the labels are redrawn.
    /// </summary>
    public void UpdateSavedData()
    {
        if (gameMode == (int)GameMode.ARCADE)
        {
            if (score > playerSavedData.arcadeBestScore)
            {
                playerSavedData.arcadeBestScore = score;
                arcadeBestScore = score;
            }

        }
        else if (gameMode == (int)GameMode.TRAINING)
        {
            if (score > playerSavedData.trainingBestScore)
            {
                playerSavedData.trainingBestScore = score;
                trainingBestScore = score;
            }
            playerSavedData.trainingLastScore = score;
        }
        
        playerSavedData.timesPlayed++;

        Persistency.Save(playerSavedData);
        inGameCoins = 0;
        UpdateTexts();
    }

    /// <summary>
    /// Saved data without these lists, such as a fresh PlayerData, gets empty ones. The first time,
    /// skin 0 is added as owned and equipped, so a default skin always exists. equippedSkin is only
    /// touched when boughtSkins was null.
    /// </summary>
    private void ResetupLists()
    {
        if (playerSavedData.boughtSkins == null)
        {
            playerSavedData.boughtSkins = new List<int>();
            playerSavedData.boughtSkins.Add(0);
            playerSavedData.equippedSkin = 0;
        }

        if (playerSavedData.collectedAchievements == null)
            playerSavedData.collectedAchievements = new List<int>();

        if (playerSavedData.completedAchievements == null)
            playerSavedData.completedAchievements = new List<int>();
    }

    /// <summary>
    /// The saved file is removed and a fresh record built. PlayerPrefs are wiped, but sounds and
    /// music are turned back on. The lists are refilled before the labels are redrawn and the new
    /// record is saved, and then the title screen is shown.
    /// </summary>
    public void DeleteGameData()
    {
        Persistency.Delete();
        playerSavedData = new PlayerData();
        arcadeBestScore = 0;
        trainingBestScore = 0;
        inGameCoins = 0;

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("SoundsOn", 1);
        PlayerPrefs.SetInt("MusicOn", 1);

        ResetupLists();

        UpdateTexts();
        Persistency.Save(playerSavedData);

        BackToTitleScreen();
    }

    public void ShowLeaderboard()
    {
        soundManager.PlayGUISound1();
        leaderboardCanvas.SetActive(true);
        leaderboardCanvas.GetComponent<AnimatedCanvas>().Show();
        // The leaderboard is fetched again on each open, so it shows current scores.
        GetComponent<Leaderboard>().GetLeaderboard();

        ///////////////
        // ANALYTICS EVENT
        AE_OpenMenu("leaderboard");
        ///////////////
    }

    public void HideLeaderboard()
    {
        soundManager.PlayGUISound2();
        leaderboardCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    public void ShowWatchAdCanvas()
    {
        // Gameplay and music are frozen while the popup asks the player to watch an ad.
        Time.timeScale = 0f;
        soundManager.PlayGUISound1();
        PauseMusic();
        watchAdCanvas.SetActive(true);
        watchAdCanvas.GetComponent<AnimatedCanvas>().Show();

        ///////////////
        // ANALYTICS EVENT
        AE_ShowPopup("watch_ad_to_skip_popup");
        //////////////
    }

    /// <summary>
    /// Immediate close that undoes what ShowWatchAdCanvas froze.
    /// </summary>
    public void HideWatchAdCanvas()
    {
        Time.timeScale = 1f;
        soundManager.PlayGUISound2();
        ResumeMusic();
        watchAdCanvas.SetActive(false);
    }

    public void ShowArcadeModePopup()
    {
        soundManager.PlayGUISound1();
        arcadeModeRulesCanvas.SetActive(true);
        UpdateArcadeModeButtonStatus();
        arcadeModeRulesCanvas.GetComponent<AnimatedCanvas>().Show();

        ///////////////
        // ANALYTICS EVENT
        AE_ShowPopup("arcade_mode_popup");
        //////////////
    }

    public void HideArcadeModePopup()
    {
        arcadeModeRulesCanvas.SetActive(false);
    }

    public void HideArcadeModePopupWithAnimation()
    {
        soundManager.PlayGUISound2();
        arcadeModeRulesCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    public void HideWatchAdCanvasWithAnimation()
    {
        // Time.timeScale is restored before the Invoke below. Otherwise the scaled-time delay
        // would never run out and the canvas would stay active.
        Time.timeScale = 1f;
        soundManager.PlayGUISound2();
        ResumeMusic();
        watchAdCanvas.GetComponent<AnimatedCanvas>().Hide();

        Invoke("_HideWatchAdCanvas", watchAdCanvas.GetComponent<AnimatedEntry>().effectTime);
    }

    public void _HideWatchAdCanvas()
    {
        watchAdCanvas.SetActive(false);
    }

    public void ShowOptionsMenu()
    {
        startScreenCanvas.SetActive(false);

        soundManager.PlayGUISound1();

        optionsMenuCanvas.SetActive(true);
        optionsMenuCanvas.GetComponent<AnimatedCanvas>().Show();

        ///////////////
        // ANALYTICS EVENT
        AE_OpenMenu("options");
        ///////////////
    }

    public void HideOptionsMenu()
    {
        soundManager.PlayGUISound2();
        optionsMenuCanvas.GetComponent<AnimatedCanvas>().Hide();

        // The start menu returns only after the hide animation's effectTime. ShowStartMenu then
        // deactivates the options canvas through HideAllCanvases.
        Invoke("ShowStartMenu", optionsMenuCanvas.GetComponent<AnimatedEntry>().effectTime);
    }

    public void ShowShopMenu()
    {
        soundManager.PlayGUISound1();

        shopMenuCanvas.SetActive(true);
        // Items are generated before Show, so the shop opens already filled.
        shopMenuCanvas.GetComponent<ShopTab>().GenerateItems();
        shopMenuCanvas.GetComponent<AnimatedCanvas>().Show();

        ///////////////
        // ANALYTICS EVENT
        AE_OpenMenu("shop");
        ///////////////
    }

    /// <summary>
    /// chosenLevel is set before StartGame, so the chosen training level is in place when the game
    /// scene loads.
    /// </summary>
    public void LoadTrainingLevel( int index )
    {
        chosenLevel = index;
        StartGame();
        chooseTrainingLevelCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    public void HideShopMenu()
    {
        soundManager.PlayGUISound2();

        player = FindObjectOfType<PlayerController>();
        // The player is equipped again so a skin chosen in the shop shows on the player at once.
        player.EquipSkin();
        shopMenuCanvas.GetComponent<ShopTab>().StopScrollRectInertia();

        shopMenuCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    public void HideTrainingLevelsMenu()
    {
        soundManager.PlayGUISound2();

        chooseTrainingLevelCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    /// <summary>
    /// The score is submitted to the leaderboard and the best score saved before the game-over menu
    /// shows, so the menu's labels use the updated values.
    /// </summary>
    public void ArcadeGameOver()
    {
        GetComponent<Leaderboard>().SubmitScore(score);
        isGameStarted = false;
        UpdateSavedData();
        UpdateTexts();
        ShowGameOverMenu();

        if (gameMode == (int)GameMode.ARCADE)
            CheckAchievements("jumps_arcade", score); // check achievements after updating score

    }

    public void CheckAchievements(string type, int value)
    {
        GetComponent<AchievementManager>().CheckAchievements(type, value);
    }

    public void ShowUnlockCanvas1()
    {
        unlockCanvas1.SetActive(true);
        unlockCanvas1.GetComponent<AnimatedCanvas>().Show();

        ///////////////
        // ANALYTICS EVENT
        AE_ShowPopup("shop_unlocked");
        ////////////////
    }

    /// <summary>
    /// Dismissing an unlock popup is what tells GameplayManager to load the next level.
    /// </summary>
    public void HideUnlockCanvas1()
    {
        unlockCanvas1.GetComponent<AnimatedCanvas>().Hide();

        FindObjectOfType<GameplayManager>()._LoadLevel();
    }

    public void ShowUnlockCanvas2()
    {
        unlockCanvas2.SetActive(true);
        unlockCanvas2.GetComponent<AnimatedCanvas>().Show();

        ///////////////
        // ANALYTICS EVENT
        AE_ShowPopup("arcade_mode_unlocked");
        ////////////////
    }

    public void HideUnlockCanvas2()
    {
        unlockCanvas2.GetComponent<AnimatedCanvas>().Hide();

        FindObjectOfType<GameplayManager>()._LoadLevel();
    }
    /////

    public void ShowUnlockCanvas3()
    {
        unlockCanvas3.SetActive(true);
        unlockCanvas3.GetComponent<AnimatedCanvas>().Show();
    }

    public void HideUnlockCanvas3()
    {
        unlockCanvas3.GetComponent<AnimatedCanvas>().Hide();

        FindObjectOfType<GameplayManager>()._LoadLevel();
    }

    /////

    public void ShowUnlockCanvas4()
    {
        unlockCanvas4.SetActive(true);
        unlockCanvas4.GetComponent<AnimatedCanvas>().Show();
    }

    public void HideUnlockCanvas4()
    {
        unlockCanvas4.GetComponent<AnimatedCanvas>().Hide();

        FindObjectOfType<GameplayManager>()._LoadLevel();
    }
    /////

    public void ShowCreditsCanvas()
    {
        soundManager.PlayGUISound1();
        creditsCanvas.SetActive(true);
        creditsCanvas.GetComponent<AnimatedCanvas>().Show();
    }

    public void HideCreditsCanvas()
    {
        soundManager.PlayGUISound2();
        creditsCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    public void ShowPurchasesCanvas()
    {
        soundManager.PlayGUISound1();
        purchasesCanvas.SetActive(true);
        purchasesCanvas.GetComponent<AnimatedCanvas>().Show();
    }

    public void HidePurchasesCanvas()
    {
        soundManager.PlayGUISound2();
        purchasesCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    /// <summary>
    /// Opens the game's store page through the market URL scheme.
    /// </summary>
    public void RateUs()
    {
        string url = null;
        string googlePlayUrl = "market://details?id=com.prilaro.shadesofjump";

        url = googlePlayUrl;

        if (url != null)
        {
            Application.OpenURL(url);
        }
        else
        {
            print("url not valid");
        }
    }

    /// <summary>
    /// Swaps the in-game canvas for the game-over canvas and sends a popup event.
    /// </summary>
    public void ShowGameOverMenu()
    {
        mainGameCanvas.SetActive(false);
        gameOverMenuCanvas.SetActive(true);

        // ANALYTICS EVENT
        AE_ShowPopup("game_over");
    }

    /// <summary>
    /// Everything is hidden and time unfrozen. Both mode layers are switched off, and then the
    /// switch for the current mode turns one back on. It passes true so that no lights sound plays
    /// on entry.
    /// </summary>
    public void ShowStartMenu()
    {
        HideAllCanvases();
        Time.timeScale = 1f;
        startScreenCanvas.SetActive(true);
        
        trainingModeLayer.SetActive(false);
        arcadeModeLayer.SetActive(false);

        if (gameMode == (int)GameMode.ARCADE)
            SwitchToArcadeMode(true);
        else if (gameMode == (int)GameMode.TRAINING)
            SwitchToTrainingMode(true);

        ///////////////
        // ANALYTICS EVENT
        AE_OpenMenu("start");
        ///////////////
    }

    public void ShowAchievementsListMenu()
    {
        HideAllCanvases();
        achievementsListCanvas.SetActive(true);
        GetComponent<AchievementManager>().PopulateList();
    }

    /// <summary>
    /// Sets the mode, shows only the arcade layer and recolours the camera. The sound plays only
    /// when the player switches by hand.
    /// </summary>
    public void SwitchToArcadeMode(bool fromStart = false)
    {
        if ( !fromStart )
            soundManager.PlayLightsOffSound();
        
        gameMode = (int)GameMode.ARCADE;
        trainingModeLayer.SetActive(false);
        arcadeModeLayer.SetActive(true);
        SetupBackgrounds();
    }

    public void SwitchToTrainingMode(bool fromStart = false)
    {
        if ( !fromStart )
            soundManager.PlayLightsOnSound();
        
        gameMode = (int)GameMode.TRAINING;
        trainingModeLayer.SetActive(true);
        arcadeModeLayer.SetActive(false);
        SetupBackgrounds();
    }

    /// <summary>
    /// Turns off the main screens and popups. achievementsPopupsCanvas, confirmPlayPopup,
    /// termsOfServicesCanvas, unlockCanvas3 and unlockCanvas4 keep their current state.
    /// </summary>
    public void HideAllCanvases()
    {
        startScreenCanvas.SetActive(false);
        optionsMenuCanvas.SetActive(false);
        mainGameCanvas.SetActive(false);
        watchAdCanvas.SetActive(false);
        pauseMenuCanvas.SetActive(false);
        shopMenuCanvas.SetActive(false);
        gameOverMenuCanvas.SetActive(false);
        leaderboardCanvas.SetActive(false);
        achievementsListCanvas.SetActive(false);
        unlockCanvas1.SetActive(false);
        unlockCanvas2.SetActive(false);
        arcadeModeRulesCanvas.SetActive(false);
        chooseTrainingLevelCanvas.SetActive(false);
        creditsCanvas.SetActive(false);
        purchasesCanvas.SetActive(false);
    }

    ///
    /// ANALYTICS EVENTS
    ///
    private void AE_ExitGame()
    {
        // The event parameters are read from the GameplayManager in the scene: the level index,
        // the lives lost and the time since the game and the level started.
        GameplayManager gameplayManager = FindObjectOfType<GameplayManager>();

        string eventName = "exit_button"; // custom event naming

        Dictionary<string, object> eventParameters = new Dictionary<string, object> // custom event parameters
        {
          {"level",                             gameplayManager.levelIndex},
          {"tries",                             gameplayManager.livesLostInCurrentLevel},
          {"time_since_when_game_started",      gameplayManager.TimeSinceWhenGameStarted()},
          {"time_since_when_level_started",     gameplayManager.TimeSinceWhenLevelStarted()}
        };

        AnalyticsEvent.Custom(eventName, eventParameters);
    }

    private void AE_OpenMenu(string menu_type)
    {
        // Builds names such as "open_menu_shop" and sends them with no parameters. AE_ShowPopup
        // does the same with the "show_popup_" prefix.
        string eventName = "open_menu_" + menu_type; // custom event naming

        AnalyticsEvent.Custom(eventName, null);
    }

    private void AE_ShowPopup(string popup_type)
    {
        string eventName = "show_popup_" + popup_type; // custom event naming

        AnalyticsEvent.Custom(eventName, null);
    }
}
