/*
 * Checks arcade mode end to end: paying for a run, refusing one when coins are short, how the
 * saved best score and last level change, and resuming or restarting a run that was left midway.
 * Each test starts the game with prefs and saved JSON. It then drives the game with clicks, taps,
 * hits and waits, and asserts on the text view returned by each step, which includes the audio and
 * analytics log lines. It also reads the saved data back through Persistency.
 */
using UnityEngine;
using Xunit;

public class ArcadeTests
{
    [Fact]
    public void PayingStartsARunAndADeathEndsItWithTheGameOverCanvas()
    {
        Play.Start("termsOfServiceShown=1;arcadeMode=1", "{\"coins\":30}");
        string view = Play.Do("click switchToArcadeButton", "click goToArcadeModeButton");
        Assert.Contains("coinsArcadeModePopup: 30", view);
        view = Play.Do("click playArcadeButton", "wait 1.5");
        Assert.Contains("audio play Buy", view);
        Assert.Contains("analytics arcade_mode_started", view);
        // Thirty coins less the 25 the run costs leaves 5.
        Assert.Equal(5, Persistency.Load().coins);
        Assert.NotNull(Play.Find("Level0"));
        Assert.DoesNotContain("Tap to jump", view);
        // The enemy path's cursor stays still until the first tap. After the tap and three scores,
        // the next assert sees it moving.
        Assert.False(Play.Find("EnemyPath").GetComponent<BansheeGz.BGSpline.Components.BGCcCursorChangeLinear>().enabled);

        Play.Do("tap", "hit ScoreTrigger", "hit ScoreTrigger", "hit ScoreTrigger");
        Assert.True(Play.Find("EnemyPath").GetComponent<BansheeGz.BGSpline.Components.BGCcCursorChangeLinear>().enabled);
        view = Play.Do("hit Enemy");
        // A death pauses the music rather than stopping it, and the enemy path is halted again.
        Assert.Contains("audio pause Track1", view);
        Assert.False(Play.Find("EnemyPath").GetComponent<BansheeGz.BGSpline.Components.BGCcCursorChangeLinear>().enabled);
        // The game over canvas has not appeared 1.8 s after the death. The next step shows it by
        // 2.1 s.
        Assert.DoesNotContain("gameOverMenuCanvas", Play.Do("wait 1.8"));

        view = Play.Do("wait 0.3");
        Assert.Contains("gameOverMenuCanvas", view);
        // Three ScoreTrigger hits make a score of 3. Being the first run, that score is also the
        // best, reached by one player.
        Assert.Contains("arcadeFinalScoreText: 3", view);
        Assert.Contains("arcadeBestScoreText: Best score: 3, reached by 1 players", view);
        Assert.Contains("leaderboard submit 3", view);
        PlayerData saved = Persistency.Load();
        // A finished run counts one play, saves 3 as best, and sets the last reached level back to
        // 0, so nothing is left to resume.
        Assert.Equal(new[] { 1, 3, 0 }, new[] { saved.timesPlayed, saved.arcadeBestScore, saved.lastArcadeLevelReached });

        view = Play.Do("click playAgainButton");
        Assert.Contains("arcadeModeRulesCanvas", view);
        // Playing again goes back to the rules screen without offering the pay button there.
        Assert.DoesNotContain("playArcadeButton", Host.View());
    }

    [Fact]
    public void UnderTwentyFiveCoinsTheRunCannotBePaid()
    {
        Play.Start("termsOfServiceShown=1;arcadeMode=1", "{\"coins\":24}");
        Play.Do("click switchToArcadeButton", "click goToArcadeModeButton");
        // With 24 coins the pay button is never shown. Calling StartArcadeMode directly still
        // leaves the 24 coins untouched.
        Assert.Contains("no button to press named playArcadeButton", Play.Do("click playArcadeButton"));
        Play.Game.StartArcadeMode();
        Assert.Equal(24, Persistency.Load().coins);
    }

    [Fact]
    public void TheBestScoreOnlyRisesAndArcadeKeepsTheLastLevel()
    {
        Play.Start(savedData: "{\"arcadeBestScore\":30,\"lastArcadeLevelReached\":6}");
        Play.Game.gameMode = (int)GameManager.GameMode.ARCADE;
        Play.Game.score = 12;
        Play.Game.UpdateSavedData();
        Play.Game.SaveLastReachedLevel(2);
        PlayerData saved = Persistency.Load();
        // A score of 12 does not lower the saved best of 30. The last level is overwritten even
        // though 2 is lower than the saved 6.
        Assert.Equal(new[] { 30, 2 }, new[] { saved.arcadeBestScore, saved.lastArcadeLevelReached });
        Play.Game.score = 31;
        Play.Game.UpdateSavedData();
        // Only a score above the saved best, here 31 against 30, replaces it.
        Assert.Equal(31, Persistency.Load().arcadeBestScore);
    }

    [Fact]
    public void ARunLeftMidwayIsOfferedAgainOrStartedAfresh()
    {
        Play.ArcadeRun(60);
        for (int i = 0; i < 10; i++)
            Play.Do("hit ScoreTrigger");
        Play.Do("click pauseButton", "click exitButton", "wait 1.5");
        PlayerData saved = Persistency.Load();
        // Leaving midway keeps level 1 for a later resume and charges the run once (35 coins
        // left). It also records the ten scores as best, counts one play and leaves the training
        // score at 0.
        Assert.Equal(new[] { 1, 35, 10, 1, 0 }, new[] { saved.lastArcadeLevelReached, saved.coins, saved.arcadeBestScore, saved.timesPlayed, saved.trainingLastScore });

        string view = Play.Do("click goToArcadeModeButton");
        Assert.Contains("confirmPlayPopup", view);
        view = Play.Do("click resumeRunButton", "wait 1.5");
        Assert.Contains("analytics arcade_mode_resumed", view);
        Assert.NotNull(Play.Find("Level1"));
        // Resuming does not charge a second time, so the coins stay at 35.
        Assert.Equal(35, Persistency.Load().coins);

        Play.Do("click pauseButton", "click exitButton", "wait 1.5", "click goToArcadeModeButton");
        view = Play.Do("click newRunButton");
        Assert.Contains("arcadeModeRulesCanvas", view);
        // Choosing a new run instead clears the saved level to 0 and sends the player back to the
        // rules screen.
        Assert.Equal(0, Persistency.Load().lastArcadeLevelReached);
    }
}
