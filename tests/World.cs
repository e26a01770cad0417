using System;
using System.Collections;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Drives the scenes that play/ builds. Engine and script state is static, so each start resets
/// it; the tests share one collection so they never overlap.
/// </summary>
static class World
{
    public static void Menu(bool refuse = false)
    {
        EngineHost.Reset();
        GlobalInfo.PlayerIsDead = GlobalInfo.DeActivateTraps = GlobalInfo.IsPaused = false;
        PlayGamesManager.Instance = null;
        PlayGamesPlatform.Refuse = refuse;
        PlayGamesPlatform.SignIns = Advertisement.Shown = BannerView.Showing = 0;
        UnityEngine.Random.InitState(1);
        Host.Start();
    }

    /// <summary>Starts a game from the menu with only the named trap pools filled and no gaps;
    /// "gap" turns gaps on instead.</summary>
    public static PlayerMovement Game(params string[] keep)
    {
        Menu();
        Host.Run("play");
        Until(() => EngineHost.SceneIndex == 1, 5);
        Host.Frames(1);
        foreach (string pool in new[] { "BottomTraps", "TopTraps", "EnemyTraps", "Enemy2Traps" })
            if (Array.IndexOf(keep, pool) < 0) Get<IList>(Control, pool).Clear();
        Control.GapChance = Array.IndexOf(keep, "gap") < 0 ? 0 : 100;
        return Player;
    }

    public static PlayerMovement Player => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
    public static GameController Control => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    public static SpawnBackGround Background => GameObject.FindGameObjectWithTag("BackGroundController").GetComponent<SpawnBackGround>();
    public static MainMenu Main => GameObject.FindGameObjectWithTag("MainMenu").GetComponent<MainMenu>();

    public static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    public static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

    /// <summary>Runs frames until the condition holds or that much scaled time has passed.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        float end = Time.time + seconds;
        while (!condition() && Time.time < end && Time.timeScale > 0) Host.Frames(1);
        return condition();
    }

    public static void Seconds(float seconds) => Until(() => false, seconds);

    /// <summary>Waits for the one trap left in the pools to reach the player, jumping into the
    /// swing, which a runner passes under.</summary>
    public static void Meet(string cause)
    {
        if (cause == "TopTraps")
        {
            Transform blade = Control.TopTrapsL[0].GetComponentInChildren<RotateSwing>().transform;
            Until(() => blade.gameObject.activeInHierarchy && blade.position.x - Player.transform.position.x < 2.5f, 20);
            Host.Run("up");
        }
        Until(() => GlobalInfo.PlayerIsDead || Player.ShieldBreakAudio.isPlaying, 20);
    }
}
