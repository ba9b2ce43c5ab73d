/*
 * Follows a first start with empty PlayerPrefs: the terms of service sit over the training title
 * until accepted, the arcade and training switches change layer, sound and background, and a
 * restart reads the coins from a rewritten save.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTermsOverTheTrainingTitleThenArcadeSwitchAndRestartKeepCoins()
    {
        Play.Start("");
        string view = Host.View();
        Assert.Contains("canvases: transitionCanvas, startScreenCanvas, termsOfServicesCanvas", view);
        Assert.Contains("coinsTextTitle: 0", view);
        Assert.DoesNotContain("startMenuCoinsText", view);
        // Restarting before the terms are accepted still shows them.
        Host.Start(Play.DataPath);
        Assert.Contains("termsOfServicesCanvas", Host.View());
        Assert.True(Play.Find("trainingModeLayer") != null && Play.Find("arcadeModeLayer") == null);

        view = Play.Do("click switchToArcadeButton");
        Assert.Contains("audio play LightsOff", view);
        Assert.NotNull(Play.Find("arcadeModeLayer"));
        Assert.Equal(Play.Game.arcadeModeBackgroundColor, Camera.main.backgroundColor);
        view = Play.Do("click switchToTrainingButton");
        Assert.Contains("audio play LightsOn", view);
        Assert.Equal(Play.Game.practiceModeBackgroundColor, Camera.main.backgroundColor);
        Assert.Contains("no button to press named Nothing", Play.Do("click Nothing"));
        Assert.DoesNotContain("termsOfServicesCanvas", Play.Do("click acceptTermsButton"));

        // Writes a new save into the same folder; after a restart the terms stay accepted and the
        // title shows 42 coins.
        File.WriteAllText(Path.Combine(Play.DataPath, "playerData.json"), "{\"coins\":42}");
        Host.Start(Play.DataPath);
        view = Host.View();
        Assert.DoesNotContain("termsOfServicesCanvas", view);
        Assert.Contains("coinsTextTitle: 42", view);
    }
}
