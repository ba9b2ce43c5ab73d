/*
 * Plays training from the title: the tutorial, scoring through level 0, choosing a level from
 * saved progress, and the score each level starts with. Results are read from printed views, scene
 * objects and the saved PlayerData that Persistency.Load returns.
 */
using BansheeGz.BGSpline.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainingTests
{
    [Fact]
    public void PlayJumpsThroughTheTutorialScoresAndFinishesTheLevel()
    {
        Play.Start();
        string view = Play.Do("click playButton", "wait 1.5");
        Assert.Contains("canvases: transitionCanvas, mainGameCanvas", view);
        Assert.Contains("scoreText: 0", view);
        Assert.Contains("tutorialText1: Tap to jump", view);
        Assert.Contains("analytics training_mode_started", view);
        Assert.Contains("audio play Track1", view);
        Assert.True(Play.Game.isGameStarted && AdNetwork.isBannerShown);
        // Level 0 is only loaded after the first tap, when the tutorial text goes.
        Assert.Null(Play.Find("Level0"));

        Play.Do("tap", "wait 0.5");
        Assert.Equal("Jump", Play.Find("Player").GetComponent<Animator>().currentState);
        Assert.NotNull(Play.Find("Level0"));
        Assert.Null(Play.Find("tutorialText1"));
        BGCcCursor cursor = Play.Find("EnemyPath").GetComponent<BGCcCursor>();
        // Waits until the enemy label is gone; by then the enemy is past 0.4 of its path and the
        // tutorial counts as passed.
        Play.Until(() => Play.Find("EnemyLabel") == null);
        Assert.True(cursor.DistanceRatio > 0.4f && Play.Game.tutorialPassed);

        for (int i = 1; i <= 10; i++)
        {
            view = Play.Do("hit ScoreTrigger", "wait 0.2");
            Assert.Contains("scoreText: " + i, view);
            if (i < 10)
                Assert.Equal(i / 10f, Play.Find("progressFill").GetComponent<Image>().fillAmount, 3);
        }
        Assert.Contains("analytics training_level_passed {level=0", view);
        Assert.NotNull(Play.Find("Level1"));
        Assert.Equal(0f, Play.Find("progressFill").GetComponent<Image>().fillAmount);
        Assert.Equal(1, Persistency.Load().maxLevelTrainingReached);

        Play.Do("click pauseButton", "click exitButton", "wait 1.5");
        PlayerData saved = Persistency.Load();
        // One run of 10 points is saved as both best and last score, with one time played.
        Assert.Equal(new[] { 10, 10, 1 }, new[] { saved.trainingBestScore, saved.trainingLastScore, saved.timesPlayed });
    }

    [Fact]
    public void SavedProgressOffersOneItemALevelReached()
    {
        // Progress up to level 2 offers items 0, 1 and 2 and no item 3.
        Play.Start(savedData: "{\"maxLevelTrainingReached\":2,\"trainingBestScore\":25}");
        string view = Play.Do("click playButton");
        Assert.Contains("chooseTrainingLevelCanvas", view);
        Assert.Contains("LevelItem0, LevelItem1, LevelItem2", view);
        Assert.DoesNotContain("LevelItem3", view);
        Play.Do("click closeChooseLevelButton", "wait 0.5");
        Assert.Null(Play.Find("chooseTrainingLevelCanvas"));

        view = Play.Do("click playButton", "click LevelItem2", "wait 1.5");
        Assert.Contains("analytics training_mode_resumed", view);
        Assert.Contains("analytics training_level_chosen", view);
        // Level 2 starts at 20 points, below the saved best of 25, so exiting keeps 25 as best and
        // saves 20 as last.
        Assert.Contains("scoreText: 20", view);
        Assert.NotNull(Play.Find("Level2"));
        Assert.Equal(2, Play.Game.chosenLevel);
        Play.Do("click pauseButton", "click exitButton");
        PlayerData saved = Persistency.Load();
        Assert.Equal(new[] { 25, 20 }, new[] { saved.trainingBestScore, saved.trainingLastScore });

        Play.Start(savedData: "{\"maxLevelTrainingReached\":2}");
        view = Play.Do("click playButton", "click LevelItem0", "wait 1.5");
        Assert.Contains("tutorialText1: Tap to jump", view);
        Assert.Null(Play.Find("Level0"));
    }

    [Fact]
    public void TrainingKeepsTheHighestLevelAndEachLevelSetsItsScore()
    {
        Play.TrainingAt(3);
        // Saving a lower level leaves the saved highest at 3.
        Play.Game.SaveLastReachedLevel(1);
        Assert.Equal(3, Persistency.Load().maxLevelTrainingReached);

        Play.Do("hit ScoreTrigger", "hit ScoreTrigger");
        // The two score triggers are overwritten: level 6 starts at 60 points and raises the saved
        // highest level to 6.
        Play.Gameplay.LoadNextLevel(false, 6);
        Assert.Equal(60, Play.Game.score);
        Assert.Equal(6, Persistency.Load().maxLevelTrainingReached);
    }
}
