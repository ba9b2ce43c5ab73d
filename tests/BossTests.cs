/*
 * Drives the boss levels through the Play helper and checks what the game prints, which objects
 * exist and what is saved at each stage. The first test follows level 4 from the boss intro
 * through the bonus coin phase to the shop unlock. The second runs the laser boss on level 9 and
 * the rotating boss on level 14. The rest cover a block hit that ends an arcade run, the bonus-end
 * count and the unlock popups that show once.
 */
using UnityEngine;
using Xunit;

public class BossTests
{
    /// <summary>
    /// True only when the named object exists and its Collider2D is enabled; the null check lets
    /// Play.Until poll this before the object has been created.
    /// </summary>
    static bool ColliderOn(string name)
    {
        GameObject found = Play.Find(name);
        return found != null && found.GetComponent<Collider2D>().enabled;
    }

    [Fact]
    public void TheBossIsDefeatedThenTheBonusCoinsAreCollectedAndTheShopUnlocks()
    {
        // Level 4 opens with the boss intro: the returned view already holds its sounds and
        // banner, while Level4 itself is not loaded yet.
        string view = Play.TrainingAt(4);
        Assert.Contains("audio play BossSwitchOff", view);
        Assert.Contains("audio play BossAppear", view);
        Assert.Contains("bossFightText: Boss fight", view);
        Assert.True(Play.Find("BossEye") != null && Play.Find("bossFloorLine") != null && Play.Find("bossFX") != null);
        Assert.False(Play.Find("floor").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(Play.Game.bossBackgroundColor, Camera.main.backgroundColor);
        Assert.Null(Play.Find("Level4"));
        // After 1.7 more seconds the level content is in place and the banner is gone.
        view = Play.Do("wait 1.7");
        Assert.NotNull(Play.Find("Level4"));
        Assert.Null(Play.Find("bossFightText"));
        Assert.Contains("audio play BossMusic", view);
        // At this point the hit command answers that there is nothing named BlockEnemy to touch.
        Assert.Contains("nothing to touch named BlockEnemy", Play.Do("hit BlockEnemy"));
        Play.Do("wait 0.5", "hit ScoreTrigger", "wait 1");
        Assert.InRange(Play.Find("EyeLidTop").transform.localScale.y, 0.18f, 0.25f);

        // Reaching bonus mode already saves level 5 as the highest reached and sets the shop
        // PlayerPref, before any coin is taken.
        Play.Until(() => Play.Gameplay.isInBonusMode);
        Assert.Equal(5, Persistency.Load().maxLevelTrainingReached);
        Assert.Equal(1, PlayerPrefs.GetInt("shop"));
        // Waits until every bonus coin has spawned, so the count checked next is the full one.
        Play.Until(() => Play.Find("Coins").transform.childCount > 0 && Play.Find("Coins").transform.childCount == Play.Gameplay.bonusCoinsToCollect);
        Assert.InRange(Play.Gameplay.bonusCoinsToCollect, 12, 21);
        // Taking one coin saves exactly one coin and pauses the boss music.
        view = Play.Do("hit Coin(Clone)");
        Assert.Contains("audio play CoinsCollected", view);
        Assert.Contains("audio pause BossMusic", view);
        Assert.Equal(1, Persistency.Load().coins);

        Play.Until(() => !Play.Gameplay.isInBonusMode);
        view = Play.Do("wait 1.1");
        Assert.Contains("audio play BonusModeEnded", view);
        Assert.Contains("analytics show_popup_shop_unlocked", view);
        // Once the bonus is over no coin is left under Coins, and closing the popup lets Level5
        // load.
        Assert.Equal(0, Play.Find("Coins").transform.childCount);
        Play.Do("click closeUnlock1Button");
        Assert.NotNull(Play.Find("Level5"));
    }

    [Fact]
    public void TheLaserAndRotatingBossesRunToTheirEnd()
    {
        Assert.Contains("bossFightText: Boss fight", Play.TrainingAt(9));
        string view = Play.Do("wait 1.7");
        Assert.Contains("audio play BossMusic", view);
        Assert.Contains("audio play BossSoundscape", view);
        Assert.Contains("nothing to touch named LaserEnemy", Play.Do("hit LaserEnemy"));
        // The laser enemy can only be hit once its collider is on, so the test waits for that
        // before hitting it.
        Play.Until(() => ColliderOn("LaserEnemy"));
        Assert.Contains("audio play BossHit", Play.Do("hit LaserEnemy"));
        Play.Until(() => Play.Gameplay.isInBonusMode);
        Assert.Equal(10, Persistency.Load().maxLevelTrainingReached);
        Assert.Contains("audio stop BossSoundscape", Host.View());

        Play.TrainingAt(14);
        view = Play.Do("wait 3");
        Assert.Contains("audio play BossMusic", view);
        Assert.Contains("audio play BossSoundscape", view);
        float angle = Play.Find("RotatingBoss").transform.localEulerAngles.z;
        Assert.True(angle > 0f);
        // Ten score triggers finish level 14; the bonus must then start within one second, which
        // Play.Until runs as 30 frames.
        for (int i = 0; i < 10; i++)
            Play.Do("hit ScoreTrigger");
        Play.Until(() => Play.Gameplay.isInBonusMode, 1f);
    }

    [Fact]
    public void TouchingABlockEndsAnArcadeRun()
    {
        Play.Start("termsOfServiceShown=1;arcadeMode=1", "{\"lastArcadeLevelReached\":4}");
        Play.Do("click switchToArcadeButton", "click goToArcadeModeButton", "click resumeRunButton", "wait 1.5");
        Play.Until(() => ColliderOn("BlockEnemy"));
        Play.Do("hit BlockEnemy", "wait 2.1");
        Assert.NotNull(Play.Find("gameOverMenuCanvas"));
        Assert.Equal(0, Persistency.Load().lastArcadeLevelReached);
    }

    [Fact]
    public void TheBonusEndsOnceWhenEveryCoinIsCollectedOrGone()
    {
        Play.TrainingAt(6);
        // Sets the bonus counters by hand: 2 collected plus 0 gone is short of the 3 to collect,
        // and one more gone makes 2 + 1 = 3.
        Play.Gameplay.isInBonusMode = true;
        Play.Gameplay.bonusCoinsToCollect = 3;
        Play.Gameplay.bonusCoinsCollected = 2;
        Play.Gameplay.bonusCoinsDisappeared = 0;
        Assert.False(Play.Gameplay.AreAllCoinsCollectedOrDisappeared());
        Play.Gameplay.bonusCoinsDisappeared = 1;
        Assert.True(Play.Gameplay.AreAllCoinsCollectedOrDisappeared());
        // Ending the bonus twice still moves only from level 6 to 7, so the second call must not
        // load another level.
        Play.Gameplay.EndBonusMode();
        Play.Gameplay.EndBonusMode();
        Assert.Equal(7, Play.Gameplay.levelIndex);
    }

    [Fact]
    public void EachUnlockPopupShowsOnceAndUnlocksItsTitleButton()
    {
        // The default prefs hold no shop key, so the title shows no shop button.
        Play.Start();
        Assert.DoesNotContain("shopButton", Host.View());
        // With shop=1 already set, finishing the level 4 bonus shows no unlock popup and goes
        // straight on to Level5.
        Play.TrainingAt(4, "termsOfServiceShown=1;shop=1");
        Assert.Contains("shopButton", Play.Do("click pauseButton", "click exitButton", "wait 1.5"));
        Play.Do("click playButton", "click LevelItem4", "wait 1.5");
        Play.Until(() => Play.Gameplay.isInBonusMode);
        Play.Until(() => !Play.Gameplay.isInBonusMode);
        Play.Do("wait 3.5");
        Assert.Null(Play.Find("unlockCanvas1"));
        Assert.NotNull(Play.Find("Level5"));

        Play.TrainingAt(14);
        // Finishing level 14 shows the third unlock popup; after a restart on the same data
        // folder, finishing it again shows none.
        Play.Gameplay.LoadNextLevel(true);
        Play.Do("wait 1.1");
        Assert.NotNull(Play.Find("unlockCanvas3"));
        Host.Start(Play.DataPath);
        Play.Do("click playButton", "click LevelItem14", "wait 1.5");
        Play.Gameplay.LoadNextLevel(true);
        Play.Do("wait 1.1");
        Assert.Null(Play.Find("unlockCanvas3"));
    }
}
