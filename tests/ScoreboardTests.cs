/*
 * Checks achievements and the leaderboard: an arcade jump achievement that is completed, collected
 * once and not completed again, and scores sent to LeaderboardServer that are ranked and counted.
 */
using Xunit;

public class ScoreboardTests
{
    [Fact]
    public void AnArcadeAchievementIsCompletedThenCollectedOnce()
    {
        Play.ArcadeRun();
        // Eleven score triggers in the arcade run complete the 10 jumps achievement, saved as
        // index 0.
        for (int i = 0; i < 11; i++)
            Play.Do("hit ScoreTrigger");
        string view = Play.Do("hit Enemy", "wait 2.1");
        Assert.Contains("achievementPopupText: Achievement completed: 10 jumps", view);
        Assert.Equal(new[] { 0 }, Persistency.Load().completedAchievements);

        view = Play.Do("click backToTitleButton", "wait 1.5", "click achievementsButton");
        Assert.Contains("AchievementItem0: 10 jumps_arcade: collect 20 coins", view);
        Assert.Contains("AchievementItem1: 50 jumps_arcade: locked", view);
        view = Play.Do("click AchievementItem0");
        Assert.Contains("AchievementItem0: 10 jumps_arcade: collected", view);
        // A collected achievement no longer answers a click, so its reward is paid only once.
        Assert.Contains("no button to press", Play.Do("click AchievementItem0"));
        Assert.Equal(25, Persistency.Load().coins);

        // A count of 40 is below the next 50 jumps step, so the completed list stays at index 0
        // alone.
        Play.Game.CheckAchievements("jumps_arcade", 40);
        Assert.Equal(new[] { 0 }, Persistency.Load().completedAchievements);
    }

    [Fact]
    public void SubmittedScoresShowHighestFirstWithTheirPlayers()
    {
        Play.Start();
        LeaderboardServer.Submit(7);
        LeaderboardServer.Submit(3);
        LeaderboardServer.Submit(7);
        string view = Play.Do("click leaderboardButton");
        Assert.Contains("LeaderboardRow1: 1. 7 (2 players)", view);
        Assert.Contains("LeaderboardRow2: 2. 3 (1 players)", view);
        Leaderboard leaderboard = Play.Game.GetComponent<Leaderboard>();
        // From scores 7, 3 and 7: three are at least 3, two are at least 4 and none is at least 8.
        Assert.Equal(new[] { 3, 2, 0 }, new[] { leaderboard.CountHowManyUsersGotSoFar(3), leaderboard.CountHowManyUsersGotSoFar(4), leaderboard.CountHowManyUsersGotSoFar(8) });

        Play.Do("click closeLeaderboardButton", "wait 0.5");
        Assert.Null(Play.Find("leaderboardCanvas"));
        Play.Game.arcadeBestScore = 5;
        Play.Game.UpdateBestScoreTexts();
        Assert.Equal("Best score: 5, reached by 0 players", Play.Game.arcadeBestScoreText.text);
    }
}
