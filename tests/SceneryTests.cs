/*
 * Checks that scenery objects move as set up, by sampling them frame by frame over a span of game
 * time. Sample runs one frame before each reading and takes 30 readings per second, the same rate
 * Play.Until uses, so 2 seconds give 60 readings. Other tests check the camera zoom, the wind
 * particles, the second enemy, the tutorial label, the boss soundscape and a road coin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests
{
    /// <summary>Each frame's value of what is sampled, over the given seconds.</summary>
    static List<float> Sample(float seconds, Func<float> value)
    {
        List<float> values = new List<float>();
        for (int frame = 0; frame < seconds * 30; frame++)
        {
            EngineHost.RunFrames(1);
            values.Add(value());
        }
        return values;
    }

    static float X(string name) { return Play.Find(name).transform.position.x; }

    [Fact]
    public void TheCustomCameraZoomsOutToEighteenAndTheNextLevelEasesItBack()
    {
        Play.TrainingAt(8);
        // Level 8 opens with the camera partway through its zoom, between 11 and 14.
        Assert.InRange(Camera.main.orthographicSize, 11f, 14f);
        Play.Do("wait 1.5");
        Assert.Equal(18f, Camera.main.orthographicSize);
        // After skipping to the next level, the size is still 18 at 2.5 s and is eased back to 8
        // only by 4.7 s.
        Play.Do("key N", "wait 2.5");
        Assert.Equal(18f, Camera.main.orthographicSize);
        Play.Do("wait 2.2");
        Assert.Equal(8f, Camera.main.orthographicSize);
    }

    [Fact]
    public void TheMovingFloorGoesBetweenAAndB()
    {
        Play.TrainingAt(1);
        // Over 4.2 s the floor reaches both ends, within 0.2 of -4 and 4.
        List<float> floor = Sample(4.2f, () => X("MovingFloor"));
        Assert.InRange(floor.Min(), -4f, -3.8f);
        Assert.InRange(floor.Max(), 3.8f, 4f);
    }

    [Fact]
    public void PingPongGoesBetweenItsLeftAndRight()
    {
        Play.TrainingAt(1);
        List<float> pingPong = Sample(2f, () => Play.Find("PingPong").transform.localPosition.x);
        // Unlike the floor, PingPong reaches exactly -4 and 4 in its local space.
        Assert.Equal(new[] { -4f, 4f }, new[] { pingPong.Min(), pingPong.Max() });
    }

    [Fact]
    public void TheScrollingElementStartsAgainOnceItReachesItsX()
    {
        Play.TrainingAt(2);
        List<float> scrolling = Sample(2f, () => X("ScrollingElement"));
        Assert.Equal(-15f, scrolling.Min());
        // The reading just before the first -15 is above 14.9, so the element jumps from near 15
        // to -15 in a single frame instead of sliding back.
        Assert.True(scrolling.IndexOf(-15f) > 0 && scrolling[scrolling.IndexOf(-15f) - 1] > 14.9f);
    }

    [Fact]
    public void TheLavaWaterfallSlidesToItsTarget()
    {
        Play.TrainingAt(2);
        Assert.True(Play.Find("LavaWaterfall").transform.position.y > 6f);
        Play.Do("wait 5");
        // Compared as text, so the position must print exactly as shown.
        Assert.Equal("(0, -2, 0)", Play.Find("LavaWaterfall").transform.position.ToString());
    }

    [Fact]
    public void OnlyItsEnemySwitchesTheWindParticles()
    {
        Play.TrainingAt(3);
        // A hit by SecondEnemy starts OtherWind and stops MyWind, a hit by Enemy does the reverse,
        // and a hit by an unknown name is refused.
        Play.Do("hit WindParticle", "hit WindParticle by SecondEnemy");
        Assert.True(Play.Find("OtherWind").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Play.Find("MyWind").GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains("nothing to touch named Nobody", Play.Do("hit WindParticle by Nobody"));
        Play.Do("hit WindParticle by Enemy");
        Assert.False(Play.Find("OtherWind").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Play.Find("MyWind").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void TheSecondEnemyKeepsTheFirstOnesDistance()
    {
        Play.TrainingAt(3);
        // With the path speed at 8, after one second the second enemy sits at the same x as the
        // first, which has moved left of 9.
        Play.Find("EnemyPath").GetComponent<BansheeGz.BGSpline.Components.BGCcCursorChangeLinear>().Speed = 8f;
        Play.Do("wait 1");
        Assert.Equal(X("Enemy"), X("SecondEnemy"));
        Assert.True(X("Enemy") < 9f);
    }

    [Fact]
    public void TheTutorialLabelFollowsItsEnemyInTrainingOnly()
    {
        Play.Start();
        Play.Do("click playButton", "wait 1.5", "tap", "wait 0.5");
        // The label keeps 2 units left of its enemy, to three decimals; in an arcade run it does
        // not exist.
        Assert.Equal(X("Enemy") - 2f, X("EnemyLabel"), 3);

        Play.ArcadeRun();
        Assert.Null(Play.Find("EnemyLabel"));
    }

    [Fact]
    public void TheBossTutorialTextFadesAndTheSoundscapePlaysUntilDisabled()
    {
        string view = Play.TrainingAt(4) + Play.Do("wait 1.7");
        Assert.Contains("audio play BossSoundscape", view);
        Assert.Equal(1f, Play.Find("BossTutorialText").GetComponent<SpriteRenderer>().color.a);
        Play.Do("wait 3");
        Assert.Equal(0f, Play.Find("BossTutorialText").GetComponent<SpriteRenderer>().color.a);
        // Exiting the level stops the soundscape.
        Assert.Contains("audio stop BossSoundscape", Play.Do("click pauseButton", "click exitButton"));
    }

    [Fact]
    public void ARoadCoinShowsAfterItsWaitAndGivesOneCoin()
    {
        Play.TrainingAt(5);
        SpriteRenderer coin = Play.Find("RoadCoin").GetComponent<SpriteRenderer>();
        // The coin is still hidden at 19.5 s and must show within a further 21 s, that is 630
        // frames.
        Play.Do("wait 19.5");
        Assert.False(coin.enabled);
        Play.Until(() => coin.enabled, 21f);
        string view = Play.Do("hit RoadCoin");
        Assert.Contains("audio play CoinsCollected", view);
        Assert.Equal(1, Persistency.Load().coins);
        Assert.False(coin.enabled);
    }
}
