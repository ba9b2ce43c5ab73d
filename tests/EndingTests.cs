/*
 * Plays the last boss to its ending, once in training and once in arcade, through a shared helper.
 * DefeatLastBoss joins the view from before and after the fight so callers can search both.
 * Training ends with the fake ending texts, and arcade ends when the player touches the key.
 */
using UnityEngine;
using Xunit;

public class EndingTests
{
    /// <summary>
    /// Looked up on each read, so it returns whatever EndingKey is in the scene at that moment.
    /// </summary>
    static EndingKey Key { get { return Object.FindObjectOfType<EndingKey>(); } }

    static string DefeatLastBoss()
    {
        string view = Host.View();
        Play.Until(() => Play.Find("Rays") != null);
        Assert.Equal(49, Play.Gameplay.levelIndex);
        // Allows up to 20 seconds, that is 600 frames, for the ending to appear.
        Play.Until(() => Play.Find("Ending") != null, 20f);
        Assert.True(Play.Game.soundManager.sounds[8].pitch > 1.6f);
        // The white overlay must be fully opaque, compared to one decimal place.
        Assert.Equal(1f, Play.Find("bossWhiteCanvas").GetComponent<UnityEngine.UI.Image>().color.a, 1);
        return view + Host.View();
    }

    [Fact]
    public void TrainingEndsWithTheFakeEndingTexts()
    {
        Play.TrainingAt(49);
        string view = DefeatLastBoss();
        Assert.Contains("audio play LastBossExplosion", view);
        Assert.Equal(50, Persistency.Load().maxLevelTrainingReached);
        Assert.Contains("ads banner hidden", view);
        Assert.Null(Play.Find("progressBar"));
        Assert.Null(Play.Find("FakeEndingText1"));

        Play.Until(() => Key.hasKeyReachedTheEnd, 12f);
        // The key stops exactly at height 3.
        Assert.Equal(3f, Key.transform.position.y);
        Play.Do("wait 2.1");
        Assert.NotNull(Play.Find("FakeEndingText1"));
        Play.Until(() => Play.Find("FakeEndingText3") != null, 10f);
        Play.Do("wait 5");
        Assert.NotNull(Play.Find("FakeEndingText3"));
    }

    [Fact]
    public void ArcadeEndsWithTheKeyTouched()
    {
        Play.Start("termsOfServiceShown=1;arcadeMode=1", "{\"lastArcadeLevelReached\":49}");
        Play.Do("click switchToArcadeButton", "click goToArcadeModeButton", "click resumeRunButton", "wait 1.5");
        DefeatLastBoss();
        Play.Until(() => Key.hasKeyReachedTheEnd, 12f);
        Play.Do("wait 2.1");
        Assert.Equal("Jump", Play.Find("Player").GetComponent<Animator>().currentState);
        Assert.Equal(10f, Camera.main.orthographicSize);
        Assert.NotNull(Play.Find("Step"));

        // Hitting the key twice must submit the score of 500 only once, which the single regex
        // match checks.
        string view = Play.Do("hit EndingKey", "hit EndingKey");
        Assert.Contains("audio play TouchKey", view);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(view, "leaderboard submit 500"));
        Play.Until(() => Play.Find("FreeSquares") != null, 5f);
        Assert.Null(Play.Find("Cages"));
        Assert.Null(Play.Find("mainGameCanvas"));
        Play.Until(() => Play.Find("GoodEndingText1") != null, 12f);
        Assert.Contains("audio play EndMusic", Host.View());
        Play.Until(() => Play.Find("GoodEndingText3") != null, 10f);
    }
}
