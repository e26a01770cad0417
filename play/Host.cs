using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host, doing the engine's part: it loads scene 0, runs frames of 1/60 s and turns
/// each typed command into what a player would do: a button press calls what that button calls, a
/// gesture becomes touches over frames, "wait S" runs S seconds. After each command it prints
/// what the screen shows.
/// </summary>
public static class Host
{
    public const float FrameLength = 1f / 60f;

    public static void Main()
    {
        Start();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine(Run(line) ? Screen() : "unknown command: " + line);
        }
    }

    public static void Start()
    {
        Scenes.Register();
        EngineHost.Load(0);
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++) EngineHost.Frame(FrameLength);
    }

    private static T Find<T>(string tag) where T : Component => GameObject.FindGameObjectWithTag(tag)?.GetComponent<T>();

    private static UIControls Screens => Find<GameController>("GameController").UIcontrols.GetComponent<UIControls>();

    /// <summary>Runs one command; false when there is no such command here.</summary>
    public static bool Run(string line)
    {
        string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        MainMenu menu = Find<MainMenu>("MainMenu");
        Action press = word[0] switch
        {
            "play" when menu != null => () => menu.StartScene(1),
            "credits" when menu != null => menu.CreditsShow,
            "hidecredits" when menu != null => menu.CreditsHide,
            "tutorial" when menu != null => menu.ShowTutorial,
            "hidetutorial" when menu != null => menu.HideTutorial,
            "page" when menu != null && word.Length > 1 => () => menu.TutorialPage(int.Parse(word[1])),
            "rate" when menu != null => menu.RateGame,
            "login" when menu != null => menu.LogIn,
            "leaderboard" when menu != null => menu.OpenLeaderBoard,
            "quit" when menu != null => menu.Quit,
            "pause" when menu == null => Find<GameController>("GameController").PauseScene,
            "resume" when menu == null => () => Screens.Continue(),
            "restart" when menu == null => () => Screens.Reset(),
            "menu" when menu == null => () => Screens.MainMenu(),
            "quit" => () => Screens.Quit(),
            _ => null
        };
        if (press != null)
        {
            press();
            Frames(2);
            return true;
        }
        switch (word[0])
        {
            case "wait" when word.Length > 1:
                Frames((int)Math.Round(float.Parse(word[1], System.Globalization.CultureInfo.InvariantCulture) / FrameLength));
                return true;
            case "up": Swipe(0, 200); return true;
            case "down": Swipe(0, -200); return true;
            case "right": Swipe(200, 0); return true;
            case "left" when word.Length > 1 && word[1] == "top": Left(-40, 60); return true;
            case "left" when word.Length > 1 && word[1] == "middle": Left(-60, 0); return true;
            case "left" when word.Length > 1 && word[1] == "bottom": Left(-40, -60); return true;
        }
        return false;
    }

    /// <summary>Holds one touch for that many frames; a lifted finger is gone after its frame.</summary>
    public static void Touch(float x, float y, TouchPhase phase, int frames = 1)
    {
        EngineHost.SetTouches(new Touch { position = new Vector2(x, y), phase = phase });
        Frames(frames);
        if (phase == TouchPhase.Ended) EngineHost.SetTouches();
    }

    private static void Swipe(float dx, float dy)
    {
        Touch(500, 500, TouchPhase.Began);
        Touch(500 + dx, 500 + dy, TouchPhase.Moved);
        Touch(500 + dx, 500 + dy, TouchPhase.Ended);
        Frames(1);
    }

    /// <summary>Swipes left, points from there, holds past 0.6 s and lifts.</summary>
    private static void Left(float dx, float dy)
    {
        Touch(800, 500, TouchPhase.Began);
        Touch(600, 500, TouchPhase.Moved);
        Touch(600 + dx, 500 + dy, TouchPhase.Moved);
        Touch(600 + dx, 500 + dy, TouchPhase.Stationary, 40);
        Touch(600 + dx, 500 + dy, TouchPhase.Ended);
        Frames(1);
    }

    /// <summary>The scene, the shown texts, panels and buttons, and the time scale.</summary>
    public static string Screen()
    {
        var shown = Scenes.Ui.Where(o => o.activeInHierarchy).Select(o =>
            o.GetComponent<Text>() is Text t ? (t.text.Length > 0 ? o.name + ": " + t.text : null)
            : o.GetComponent<Slider>() is Slider s ? o.name + " " + s.value
            : o.GetComponent<Image>() is Image i ? o.name + " " + i.color.a.ToString("0.##")
            : o.name);
        return string.Join(" | ", new[] { "scene " + EngineHost.SceneIndex }.Concat(shown.Where(s => s != null))
            .Append("time " + Time.timeScale.ToString("0.##")));
    }
}
