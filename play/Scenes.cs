/*
 * Register puts Menu at build index 0 and Game at index 1 in EngineHost.Scenes. EngineHost.Load
 * calls the matching builder with its building flag set, so no Awake, OnEnable or OnDisable runs
 * while a builder wires objects together; the live ones are woken only after the builder returns.
 * Make creates every object here, and its ui flag is what puts an object into Ui, which each
 * builder empties first so the list holds only the current scene's objects. Hidden objects stay
 * asleep until something activates them, and Prefab objects never run and serve only as sources
 * for Instantiate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the two scenes, in place of the engine's scene files: each builder makes the
/// objects from the real scripts and sets the fields, tags and parents that the scripts read.
/// Ui lists the texts, panels and buttons that the screen line reports.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Kept in creation order, which is the order Host.Screen reports them in; an entry is shown
    /// only while active in the hierarchy, so children of a hidden parent drop out too.
    /// </summary>
    public static readonly List<GameObject> Ui = new List<GameObject>();

    public static void Register()
    {
        EngineHost.Scenes[0] = Menu;
        EngineHost.Scenes[1] = Game;
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", bool ui = false)
    {
        var go = new GameObject(name) { tag = tag };
        // The parent is set before localPosition, so x and y are an offset from the parent: the
        // Sword at (0.6, 0.8) under the player stays that far from it as the player moves. Set the
        // other way round, the parent setter would keep the world position instead.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y);
        if (ui) Ui.Add(go);
        return go;
    }

    /// <summary>
    /// Every label is a UI entry, and Host.Screen leaves it out while its text is empty.
    /// </summary>
    private static Text Label(string name, GameObject parent) => Make(name, parent, ui: true).AddComponent<Text>();

    /// <summary>
    /// A template and its children are never Live, so they get no Start or Update and
    /// FindGameObjectWithTag skips them; only their copies are found by tag and run.
    /// </summary>
    private static GameObject Prefab(GameObject go)
    {
        EngineHost.Template(go);
        return go;
    }

    /// <summary>
    /// The offset shifts the box from the object's position: the player's box, 1.5 tall at offset
    /// 0.75, spans from the player's y up to 1.5 above it.
    /// </summary>
    private static void Box(GameObject go, float width, float height, bool trigger, float x = 0, float y = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(x, y);
        box.isTrigger = trigger;
    }

    /// <summary>
    /// During a build SetActive(false) sends no OnDisable; it only keeps the object from being
    /// Live, so Load's wake pass skips it and its scripts first get Awake when it is shown.
    /// </summary>
    private static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    private static void Menu()
    {
        Ui.Clear();
        var canvas = Make("Canvas");
        // Host tells the two scenes apart by whether an object tagged MainMenu is live.
        var menu = Make("Menu", tag: "MainMenu");
        var main = menu.AddComponent<MainMenu>();
        menu.AddComponent<AdmobManager>();
        menu.AddComponent<AudioSource>();
        main.col = new Color(0, 0, 0, 0);
        main.FadeImage = Make("FadeImage", canvas, ui: true).AddComponent<Image>();
        main.FadeImage.color = main.col;
        main.LeaderBoardButton = Hidden(Make("LeaderBoardButton", canvas, ui: true));
        main.LogInButton = Make("LogInButton", canvas, ui: true);
        main.ScoreText = Label("ScoreText", canvas);
        main.SliderObject = Make("Slider", canvas, ui: true);
        main.SliderObject.AddComponent<Slider>();
        main.CanvasAnim = canvas.AddComponent<Animator>();
        // Tutorial itself is not a UI entry; of its pages only Page1 starts active.
        main.Tutorial = Make("Tutorial", canvas);
        main.T1 = Make("Page1", main.Tutorial, ui: true);
        main.T2 = Hidden(Make("Page2", main.Tutorial, ui: true));
        main.T3 = Hidden(Make("Page3", main.Tutorial, ui: true));
        main.T4 = Hidden(Make("Page4", main.Tutorial, ui: true));
        Make("PlayGames").AddComponent<PlayGamesManager>();
    }

    /// <summary>
    /// The controller is made before the player and the traps after it, so in one frame the
    /// controller clears the blast flag of the frame before, the player raises it and the traps
    /// read it. The player stands at x 0 on a floor whose top is y 0.
    /// </summary>
    private static void Game()
    {
        Ui.Clear();
        var control = Make("GameController", tag: "GameController");
        var gc = control.AddComponent<GameController>();
        control.AddComponent<MoveWithPlayer>();
        // A trigger 1 wide and 20 tall, centred 10 units left of the controller.
        Box(control, 1, 20, true, -10);
        // Spawn points are children of the controller at x 14 and heights 0.5, 2 and 0.75, so they
        // keep that offset wherever the controller moves.
        gc.BottomStartPos = Make("BottomStart", control, 14, 0.5f);
        gc.TopStartPos = Make("TopStart", control, 14, 2);
        gc.EnemyStartPos = Make("EnemyStart", control, 14, 0.75f);
        gc.Enemy2StartPos = Make("Enemy2Start", control, 14, 0.75f);

        var camera = Make("Camera");
        camera.AddComponent<MoveWithPlayer>();
        var hud = Make("AliveCanvas", camera);
        gc.Score = Label("Score", hud);
        var screen = Make("PauseScreen", camera);
        var controls = screen.AddComponent<UIControls>();
        screen.AddComponent<PlayAd>();
        controls.admobManager = screen.AddComponent<AdmobManager>();
        controls.AliveCanvas = hud;
        controls.DeathCanvas = Make("DeathCanvas", screen);
        controls.Resume = Make("Resume", screen, ui: true);
        controls.Restart = Make("Restart", screen, ui: true);
        controls.DistanceText = Label("DistanceText", screen);
        controls.HighScore = Label("HighScore", screen);
        // Hidden only after its children are made; while it is inactive, Resume, Restart and the
        // two texts are in Ui but not reported.
        gc.UIcontrols = Hidden(screen);

        var player = Make("Player", tag: "Player");
        player.AddComponent<Rigidbody2D>().gravityScale = 2;
        Box(player, 1, 1.5f, false, 0, 0.75f);
        player.AddComponent<Animator>().TieEvent("Slide", 0.5f, "NotSliding");
        var swipe = player.AddComponent<SwipeControls>();
        swipe.SelectP1 = player.AddComponent<AudioSource>();
        swipe.SelectP2 = player.AddComponent<AudioSource>();
        var pm = player.AddComponent<PlayerMovement>();
        gc.Player = pm;
        pm.jumpForce = 400;
        pm.RunSpeed = 5;
        pm.maxTimeSpeed = 1.5f;
        pm.Sword = Make("Sword", player, 0.6f, 0.8f);
        Make("SwordCollider", player, 0.9f, 0.8f).AddComponent<SwordCollider>().Sword = pm.Sword;
        // Made at the root and turned into a template, so it does not follow the player and never
        // runs itself.
        pm.OrbHit = Prefab(Make("OrbHit"));
        pm.ExplosionAnim = Make("Explosion", player).AddComponent<Animator>();
        pm.orbText = Label("Orbs", hud);
        pm.AbilityFail = player.AddComponent<AudioSource>();
        pm.SlideAudio = player.AddComponent<AudioSource>();
        pm.JumpAudio = new[] { player.AddComponent<AudioSource>(), player.AddComponent<AudioSource>() };
        pm.ExplosionAudio = player.AddComponent<AudioSource>();
        pm.SlowMotion = player.AddComponent<AudioSource>();
        pm.ShieldAudio = player.AddComponent<AudioSource>();
        pm.ShieldBreakAudio = player.AddComponent<AudioSource>();
        pm.Death1Audio = player.AddComponent<AudioSource>();
        pm.Death2Audio = player.AddComponent<AudioSource>();
        pm.Death3Audio = player.AddComponent<AudioSource>();
        pm.ShieldImage = Make("ShieldImage", hud, ui: true);
        pm.AbilityGroup = Make("AbilityGroup", hud, ui: true);
        pm.AbilityTop = Make("TopSelected", pm.AbilityGroup, ui: true);
        pm.AbilityMiddle = Make("MiddleSelected", pm.AbilityGroup, ui: true);
        pm.AbilityBottom = Make("BottomSelected", pm.AbilityGroup, ui: true);
        pm.AbilityTopS = Make("TopIcon", pm.AbilityGroup, ui: true).AddComponent<Image>();
        pm.AbilityMiddleS = Make("MiddleIcon", pm.AbilityGroup, ui: true).AddComponent<Image>();
        pm.AbilityBottomS = Make("BottomIcon", pm.AbilityGroup, ui: true).AddComponent<Image>();

        var orb = Prefab(Make("Orb", tag: "Orb"));
        Box(orb, 0.5f, 0.5f, true);
        var saw = Make("Saw", tag: "BottomTrap");
        saw.AddComponent<CircleCollider2D>().radius = 0.5f;
        saw.AddComponent<AudioSource>();
        var sawControls = saw.AddComponent<SawControls>();
        sawControls.Particles = Make("Particles", saw);
        sawControls.OrbPos = Make("OrbPos", saw, 0, 1.2f).transform;
        sawControls.Orb = orb;
        saw.AddComponent<DisableTrap>().TrapType = GameController.TrapList.BOTTOM;
        // The swing is what gets pooled, but its child blade carries the collider, the TopTrap tag
        // and DisableTrap.
        var swing = Make("Swing");
        var blade = Make("Blade", swing, tag: "TopTrap");
        blade.AddComponent<CircleCollider2D>().radius = 0.4f;
        blade.AddComponent<RotateSwing>();
        blade.AddComponent<DisableTrap>().TrapType = GameController.TrapList.TOP;
        var archer = Make("Archer", tag: "Enemy");
        // The trigger is 10 wide and centred on the archer, so the player's box, 1 wide, first
        // touches it when the player is 5.5 short of the archer's x.
        Box(archer, 10, 2, true);
        archer.AddComponent<Animator>();
        var arrow = Hidden(Make("Arrow", archer, -0.5f, 0.5f, "Arrow"));
        Box(arrow, 0.6f, 0.3f, true);
        arrow.AddComponent<TrapMove>().speed = 8;
        Make("ArrowStart", archer, -0.5f, 0.5f, "ArrowStart");
        archer.AddComponent<EnemyAttack>().Arrow = arrow;
        var melee = Make("Melee", tag: "Enemy2");
        Box(melee, 1, 1.5f, true);
        melee.AddComponent<Animator>();
        melee.AddComponent<EnemyAttack>();
        melee.AddComponent<TrapMove>().speed = 2;
        // Each pool holds a single object, hidden so that no trap is live or woken when the scene
        // loads.
        gc.BottomTrapsL = new List<GameObject> { Hidden(saw) };
        gc.TopTrapsL = new List<GameObject> { Hidden(swing) };
        gc.EnemyTrapsL = new List<GameObject> { Hidden(archer) };
        gc.Enemy2TrapsL = new List<GameObject> { Hidden(melee) };

        // At y -0.5 a box 1 tall spans y -1 to 0, and 10 wide spans x -5 to 5.
        Box(Make("Floor", y: -0.5f, tag: "Floor"), 10, 1, false);
        var tile = Prefab(Make("Tile", tag: "Floor"));
        Box(tile, 10, 1, false);
        var back = Make("Background", tag: "BackGroundController");
        var spawn = back.AddComponent<SpawnBackGround>();
        back.AddComponent<MoveWithPlayer>();
        Box(back, 10, 20, true);
        spawn.BackGround = tile;
        spawn.EnviromentControlls = Make("Environment", back);
        // StartPos is 10 ahead of the background at floor height; a tile 10 wide centred there
        // would span x 5 to 15, right after the first floor.
        spawn.StartPos = Make("StartPos", spawn.EnviromentControlls, 10, -0.5f);
        // This box spans y -4.5 to -3.5, below the floor's bottom at y -1.
        var fall = Make("FallTrigger", spawn.EnviromentControlls, 0, -4);
        fall.AddComponent<FallTrigger>();
        Box(fall, 10, 1, true);

        var orbs = Make("OrbSpawner", control, 8, 1);
        orbs.AddComponent<OrbOverlap>().Orb = orb;
        Box(orbs, 1, 1, true);
    }
}
