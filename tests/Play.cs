// Test helper: starts the example's scenes on a new data folder and plays commands as a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string DataPath;

    /// <summary>Starts on a new data folder, with the given PlayerPrefs lines and saved data.</summary>
    public static void Start(string prefs = "termsOfServiceShown=1", string savedData = null)
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.txt"), prefs.Replace(";", "\n"));
        if (savedData != null)
            File.WriteAllText(Path.Combine(DataPath, "playerData.json"), savedData);
        Host.Start(DataPath);
    }

    /// <summary>Runs the commands and returns all they printed.</summary>
    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Execute));
    }

    public static GameManager Game { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }
    public static GameplayManager Gameplay { get { return UnityEngine.Object.FindObjectOfType<GameplayManager>(); } }
    public static GameObject Find(string name) { return Host.Find(name); }

    /// <summary>A training game started at the chosen level (saved progress up to it).</summary>
    public static string TrainingAt(int level, string prefs = "termsOfServiceShown=1")
    {
        Start(prefs, "{\"maxLevelTrainingReached\":" + Math.Max(level, 1) + "}");
        return Do("click playButton", "click LevelItem" + level, "wait 1.5");
    }

    /// <summary>An arcade run paid for from the coins, with arcade mode unlocked.</summary>
    public static void ArcadeRun(int coins = 30)
    {
        Start("termsOfServiceShown=1;arcadeMode=1", "{\"coins\":" + coins + "}");
        Do("click switchToArcadeButton", "click goToArcadeModeButton", "click playArcadeButton", "wait 1.5", "tap");
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds of game time.</summary>
    public static void Until(Func<bool> condition, float seconds = 30f)
    {
        for (int frame = 0; frame < seconds * 30 && !condition(); frame++)
            EngineHost.RunFrames(1);
        Assert.True(condition());
    }
}
