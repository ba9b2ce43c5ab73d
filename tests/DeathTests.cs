/*
 * Checks what losing a life does in training: the attempt's points are taken back, five deaths
 * offer a level change through a watch-ad popup, and the last level never offers it.
 */
using UnityEngine;
using Xunit;

public class DeathTests
{
    [Fact]
    public void HittingTheEnemyTakesBackTheAttemptsPointsOnce()
    {
        Play.TrainingAt(2);
        // Level 2 starts at 20 points, so five score triggers give 25.
        Play.Do("wait 1", "hit ScoreTrigger", "hit ScoreTrigger", "hit ScoreTrigger", "hit ScoreTrigger", "hit ScoreTrigger");
        Assert.Equal(25, Play.Game.score);

        // The hit takes back the attempt's five points, from 25 to 20, resets the internal counter
        // and parks the enemy to the right of x = 9.
        string view = Play.Do("hit Enemy");
        Assert.Contains("audio play TrainingCollision", view);
        Assert.Equal(20, Play.Game.score);
        Assert.Equal("ScoreNegative", Play.Find("scoreText").GetComponent<Animator>().currentState);
        Assert.Equal(0, Play.Gameplay.internalCounter);
        Assert.True(Play.Find("Enemy").transform.position.x > 9f);
        Assert.False(Play.Game.isEnemyMoving);

        // While the enemy is stopped, a second hit and a score trigger change neither the lives
        // lost nor the score.
        Assert.DoesNotContain("TrainingCollision", Play.Do("hit Enemy", "hit ScoreTrigger"));
        Assert.Equal(1, Play.Gameplay.livesLostInCurrentLevel);
        Assert.Equal(20, Play.Game.score);

        // After 0.6 s scoring works again, from 20 to 21.
        Play.Do("wait 0.6", "hit ScoreTrigger");
        Assert.Equal(21, Play.Game.score);
    }

    [Fact]
    public void FiveDeathsOfferTheWatchAdPopupWhichSkipsTheLevel()
    {
        Play.TrainingAt(2);
        // The button is checked absent before each death, so it can only appear after the fifth.
        for (int death = 1; death <= 5; death++)
        {
            Assert.DoesNotContain("changeLevelButton", Host.View());
            Play.Do("hit Enemy", "wait 0.6");
        }
        string view = Play.Do("click changeLevelButton");
        Assert.Contains("watchAdCanvas", view);
        Assert.Contains("analytics show_popup_watch_ad_to_skip_popup", view);
        Assert.Contains("audio pause Track1", view);
        // The popup freezes game time until it is closed.
        Assert.Equal(0f, Time.timeScale);

        view = Play.Do("click closeWatchAdButton", "wait 0.5");
        Assert.Contains("audio resume Track1", view);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Play.Find("watchAdCanvas"));

        view = Play.Do("click changeLevelButton", "click watchAdButton");
        Assert.Contains("analytics training_level_skipped", view);
        Assert.NotNull(Play.Find("Level3"));
        Assert.Null(Play.Find("changeLevelButton"));
        Assert.Equal(1f, Time.timeScale);

        Play.Do("key N");
        Assert.Equal(4, Play.Gameplay.levelIndex);
    }

    [Fact]
    public void TheChangeLevelButtonNeverShowsOnTheLastLevel()
    {
        Play.TrainingAt(49);
        for (int death = 1; death <= 6; death++)
        {
            // Each call first sets the enemy moving again, since a hit while it is stopped does
            // not count, so all six collisions register.
            Play.Game.isEnemyMoving = true;
            Play.Gameplay.HandlePlayerAndEnemyCollision();
        }
        Assert.Equal(6, Play.Gameplay.livesLostInCurrentLevel);
        Assert.Null(Play.Find("changeLevelButton"));
    }
}
