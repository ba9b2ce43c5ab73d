/*
 * Checks the menus around a run: pause and exit, deleting saved data, muted sound and music, and
 * the options, credits, rate-us, background-effects and application-event paths. Each test starts
 * the game on a fresh data folder through Play.Start or Play.TrainingAt, with the prefs and saved
 * data it needs.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PauseFreezesResumeUndoesAndExitGoesBackToTheTitle()
    {
        Play.TrainingAt(1);
        // Pausing stops game time and pauses the track; resuming and waiting half a second
        // restores both.
        string view = Play.Do("click pauseButton");
        Assert.Contains("pauseMenuCanvas", view);
        Assert.Contains("audio play Pause", view);
        Assert.Contains("audio pause Track1", view);
        Assert.Equal(0f, Time.timeScale);
        view = Play.Do("click resumeButton", "wait 0.5");
        Assert.Contains("audio resume Track1", view);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Play.Find("pauseMenuCanvas"));

        view = Play.Do("click pauseButton", "click exitButton");
        // Exit reports the level and the try count and hides the banner; Level1 is removed at
        // once, while the title comes back only after 1.5 s, when no GameplayManager is left.
        Assert.Contains("analytics exit_button {level=1, tries=0", view);
        Assert.Contains("ads banner hidden", view);
        Assert.Null(Play.Find("Level1"));
        Play.Do("wait 1.5");
        Assert.Null(Play.Gameplay);
        Assert.NotNull(Play.Find("startScreenCanvas"));
        Assert.False(Play.Game.isGameStarted);
    }

    [Fact]
    public void DeletingTheDataGoesBackToANewSaveWithSoundAndMusicOn()
    {
        // The save starts with 90 coins, skins 0 and 3 bought, skin 3 worn and sound off, so each
        // value checked below differs from its reset value.
        Play.Start("termsOfServiceShown=1;shop=1;SoundsOn=0", "{\"coins\":90,\"boughtSkins\":[0,3],\"equippedSkin\":3}");
        Play.Do("click optionsButton", "click deleteDataButton", "wait 1");
        PlayerData saved = Persistency.Load();
        Assert.Equal(new[] { 0, 0 }, new[] { saved.coins, saved.equippedSkin });
        Assert.Equal(new[] { 0 }, saved.boughtSkins);
        // Deleting data switches sound and music back on and locks the shop again.
        Assert.Equal(new[] { 1, 1, 0 }, new[] { PlayerPrefs.GetInt("SoundsOn"), PlayerPrefs.GetInt("MusicOn"), PlayerPrefs.GetInt("shop") });
        Assert.Contains("coinsTextTitle: 0", Host.View());
        Assert.Equal("Skin0", Play.Find("Player").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void SoundsAndMusicStaySilentWhileSwitchedOff()
    {
        Play.Start("termsOfServiceShown=1;SoundsOn=0;MusicOn=0");
        string view = Play.Do("click switchToArcadeButton", "click switchToTrainingButton", "click playButton", "wait 1.5");
        // With both switched off, nothing containing audio is printed, while analytics still
        // report.
        Assert.DoesNotContain("audio", view);
        Assert.Contains("analytics training_mode_started", view);
    }

    [Fact]
    public void OptionsCreditsRateUsEffectsAndAppEventsDoWhatTheySay()
    {
        Play.Start();
        string view = Play.Do("click optionsButton", "click rateUsButton", "click creditsButton", "wait 0.5", "click closeCreditsButton", "click closeOptionsButton", "wait 0.5");
        Assert.Contains("open url market://", view);
        Assert.Contains("analytics open_menu_options", view);
        Assert.Contains("creditsText: Credits", view);
        Assert.NotNull(Play.Find("startScreenCanvas"));
        Assert.Null(Play.Find("optionsMenuCanvas"));

        Play.Do("click playButton", "wait 1.5", "click pauseButton", "click backgroundEffectsButton");
        // The effects button takes the SFX object away, and a second click brings it back.
        Assert.Null(Play.Find("SFX"));
        Play.Do("click backgroundEffectsButton");
        Assert.NotNull(Play.Find("SFX"));

        view = Play.Do("app pause", "app resume", "app blur", "app focus");
        Assert.Contains("analytics application_paused {level=0", view);
        // Blur and focus must not add a second paused event: across the four events the text
        // application_paused appears exactly once.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(view, "application_paused"));
        Assert.Contains("analytics application_focused_false {level=0", view);
        Assert.Contains("analytics application_focused_on {level=0, tries=0}", view);
    }
}
