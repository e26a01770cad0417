/*
 * Exercises the main menu scene. World.Menu resets the static engine and script state and starts
 * the host. Each test then presses buttons by name through Host.Run and checks MainMenu's objects,
 * static flags, the engine log and the fake ad and Play Games state. Every test opens its own
 * menu, and the shared "engine" collection keeps tests from running at the same time.
 */
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class MenuTests
{
    [Fact]
    public void MenuOpensWithNoScoreYetABannerAndTheSliderHidden()
    {
        // Seed values the menu is expected to overwrite, so the asserts below prove that opening
        // the menu resets the death count and sets the ads flag.
        GlobalInfo.DeathCount = 3;
        GlobalInfo.wasUnityAds = false;
        World.Menu();
        Assert.Equal(string.Empty, World.Main.ScoreText.text);
        Assert.Equal(0, GlobalInfo.DeathCount);
        Assert.True(GlobalInfo.wasUnityAds);
        Assert.Equal(1, BannerView.Showing);
        Assert.False(World.Main.SliderObject.activeSelf);
    }

    [Fact]
    public void PlayFillsTheSliderFadesThenActivatesTheGameScene()
    {
        World.Menu();
        MainMenu main = World.Main;
        Slider slider = main.SliderObject.GetComponent<Slider>();
        Host.Run("play");
        Assert.Equal(0, BannerView.Showing);
        Assert.True(main.SliderObject.activeSelf);
        // A second press while loading must not start another load; the log line shows it was
        // turned away.
        Host.Run("play");
        Assert.Contains("Scene already loaded", EngineHost.Log);
        // The slider must reach 100 within one second of scaled time.
        Assert.True(World.Until(() => slider.value == 100, 1));
        float fadeStart = Time.time;
        // The fade runs from a full slider until scene 1 is active. It should take about two
        // seconds, with a little slack for frame steps.
        Assert.True(World.Until(() => EngineHost.SceneIndex == 1, 3));
        Assert.InRange(Time.time - fadeStart, 1.95f, 2.1f);
        Assert.True(main.FadeImage.color.a >= 1);
    }

    [Fact]
    public void CreditsAndTutorialSetTheirTriggersAndPagesShowOnePanel()
    {
        World.Menu();
        MainMenu main = World.Main;
        AudioSource sound = main.GetComponent<AudioSource>();
        // Each command is paired with the animator bool it must set. The sound is stopped first so
        // that isPlaying proves this command played it.
        foreach (var (command, trigger) in new[] { ("credits", "CreditsShow"), ("hidecredits", "CreditsHide"), ("tutorial", "TutorialShow"), ("hidetutorial", "TutorialHide") })
        {
            sound.Stop();
            Host.Run(command);
            Assert.True(main.CanvasAnim.GetBool(trigger));
            Assert.True(sound.isPlaying);
        }
        Host.Run("page 3");
        Assert.Equal(new[] { false, false, true, false }, new[] { main.T1, main.T2, main.T3, main.T4 }.Select(t => t.activeSelf));
        sound.Stop();
        // Page 5 is past the four panels, so panel 3 stays the only one shown, yet the click sound
        // still plays.
        Host.Run("page 5");
        Assert.Equal(new[] { false, false, true, false }, new[] { main.T1, main.T2, main.T3, main.T4 }.Select(t => t.activeSelf));
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void RateOpensTheStoreAndQuitEndsTheProgram()
    {
        World.Menu();
        Host.Run("rate");
        Assert.Contains(EngineHost.Log, line => line.StartsWith("open url: market://details?id="));
        Host.Run("quit");
        Assert.True(EngineHost.QuitRequested);
        // Quit is checked again from the pause screen of a freshly started game.
        World.Game();
        Host.Run("pause");
        Host.Run("quit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SignInShowsTheLeaderboardButtonAndReportsTheStoredScore()
    {
        World.Menu();
        // The score is stored after the menu opens, so it is read at sign-in time and reported to
        // the leaderboard.
        ZPlayerPrefs.SetInt("HighScore", 42);
        Host.Run("login");
        Assert.True(World.Main.LeaderBoardButton.activeSelf);
        Assert.False(World.Main.LogInButton.activeSelf);
        Assert.Equal(42, PlayGamesPlatform.Instance.Best["LEADERBOARD_ID"]);
    }

    [Fact]
    public void LeaderboardButtonShowsTheLeaderboard()
    {
        World.Menu();
        PlayGamesManager.UpdateLeaderBoard(7);
        Host.Run("leaderboard");
        Assert.Contains("leaderboard LEADERBOARD_ID: 7", EngineHost.Log);
    }

    [Fact]
    public void RefusedSignInShowsTheLoginButtonWhichTriesAgainAndAReloadedMenuSignsInNoMore()
    {
        // The platform refuses the automatic sign-in at startup.
        World.Menu(refuse: true);
        Assert.False(World.Main.LeaderBoardButton.activeSelf);
        Assert.True(World.Main.LogInButton.activeSelf);
        PlayGamesPlatform.Refuse = false;
        Host.Run("login");
        Assert.True(World.Main.LeaderBoardButton.activeSelf);
        // Two sign-ins are counted: the refused one at startup and the button press.
        Assert.Equal(2, PlayGamesPlatform.SignIns);
        // Reloading the menu scene must not sign in again or create a second manager object.
        EngineHost.Load(0);
        Host.Frames(2);
        Assert.Equal(2, PlayGamesPlatform.SignIns);
        Assert.Single(EngineHost.Objects, o => o.GetComponent<PlayGamesManager>() != null);
    }
}
