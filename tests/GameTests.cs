/*
 * Play-throughs of the runner game: each test builds a scene with World.Game, advances it with
 * World.Seconds, World.Until, Host.Frames, Host.Touch or named Host.Run inputs, and then checks
 * script fields, Time, audio and animator flags and static counters. World.Get and World.Set reach
 * members named by string, such as OrbCount. The engine collection stops xunit from running these
 * tests in parallel with each other. That matters because Time, PlayerPrefs, Advertisement.Shown,
 * BannerView.Showing and the social platform are static.
 */
using System.Collections;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[Collection("engine")]
public class GameTests
{
    [Fact]
    public void PlayerRunsRightAndScoreShowsTheDistanceRoundedUp()
    {
        PlayerMovement pm = World.Game();
        World.Seconds(1.5f);
        float x = pm.transform.position.x;
        // The text is checked against x read one frame earlier; the ceiling turns x = 7.3 into
        // "Distance: 8m".
        Host.Frames(1);
        // Exact equality can hold because Physics2D.Step's gravity changes only velocity.y.
        Assert.Equal(pm.RunSpeed, pm.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal("Distance: " + Mathf.CeilToInt(x) + "m", World.Control.Score.text);
    }

    [Fact]
    public void SwipesJumpWhenGroundedSlideOnLandingAndSwingTheSword()
    {
        PlayerMovement pm = World.Game();
        Animator anim = pm.GetComponent<Animator>();
        Rigidbody2D rb = pm.GetComponent<Rigidbody2D>();
        World.Seconds(0.5f);
        Host.Run("up");
        Assert.True(pm.transform.position.y > 0.2f);
        float rising = rb.velocity.y;
        // A second up swipe while airborne must not jump again, so vertical speed has to keep
        // falling below the value read after the first jump.
        Host.Run("up");
        Assert.True(rb.velocity.y < rising);
        // A down swipe in mid-air does not slide at once. Slide must turn on within 2 s, on
        // landing, and the slide sound and isSliding follow it.
        Host.Run("down");
        Assert.False(anim.GetBool("Slide"));
        Assert.True(World.Until(() => anim.GetBool("Slide"), 2));
        Assert.True(pm.SlideAudio.isPlaying);
        Assert.True(World.Get<bool>(pm, "isSliding"));
        // After 0.6 s more, isSliding must be clear again, so a slide lasts under 0.6 s.
        World.Seconds(0.6f);
        Assert.False(World.Get<bool>(pm, "isSliding"));
        Host.Run("right");
        Assert.True(anim.GetBool("Right"));
    }

    [Fact]
    public void LeftSwipeFreezesTimeShowsTheAbilitiesAndSelectsAfterTheHold()
    {
        PlayerMovement pm = World.Game();
        World.Seconds(2);
        float scale = Time.timeScale;
        // The finger moves 200 px left, from x 800 to 600, with no vertical change, and that must
        // freeze time at once.
        Host.Touch(800, 500, TouchPhase.Began);
        Host.Touch(600, 500, TouchPhase.Moved);
        Assert.Equal(0, Time.timeScale);
        // Moving on to (560, 560), 60 px up, shows the ability group with the top icon at full
        // alpha and the other two at 0.4.
        Host.Touch(560, 560, TouchPhase.Moved);
        Assert.True(pm.AbilityGroup.activeSelf);
        Assert.Equal(new[] { 1f, 0.4f, 0.4f }, new[] { pm.AbilityTopS, pm.AbilityMiddleS, pm.AbilityBottomS }.Select(i => i.color.a));
        // After a stationary touch of 25 the top ability is still hidden; after a further 10, 35
        // in all, it shows.
        Host.Touch(560, 560, TouchPhase.Stationary, 25);
        Assert.False(pm.AbilityTop.activeSelf);
        Host.Touch(560, 560, TouchPhase.Stationary, 10);
        Assert.True(pm.AbilityTop.activeSelf);
        // Lifting the finger restores the saved time scale to two decimals and hides the group.
        // With no orbs set, the choice fails and plays AbilityFail.
        Host.Touch(560, 560, TouchPhase.Ended);
        Assert.Equal(scale, Time.timeScale, 2);
        Assert.False(pm.AbilityGroup.activeSelf);
        Assert.True(pm.AbilityFail.isPlaying);
    }

    [Fact]
    public void AbilitiesSpendOrbsOnBlastShieldAndSlowDown()
    {
        PlayerMovement pm = World.Game("BottomTraps");
        // Waits up to 10 s for the first pooled saw to appear, so the blast has a target.
        GameObject saw = World.Control.BottomTrapsL[0];
        World.Until(() => saw.activeSelf, 10);
        World.Set(pm, "OrbCount", 10);
        // The blast costs one orb, taking 10 to 9, and turns the saw's collider into a trigger.
        Host.Run("left top");
        Assert.True(saw.GetComponent<CircleCollider2D>().isTrigger);
        Assert.True(pm.ExplosionAudio.isPlaying);
        Assert.Equal("9", pm.orbText.text);
        Host.Run("left middle");
        Assert.True(pm.ShieldImage.activeSelf);
        // After the shield and a second middle swipe the count is 6 and time runs above 1.1.
        Host.Run("left middle");
        Assert.Equal("6", pm.orbText.text);
        Assert.True(Time.timeScale > 1.1f);
        // The bottom swipe takes 6 to 0 and brings time back under 1.01. With the failure at 5
        // orbs in the next test, this ability needs more than 5 orbs.
        Host.Run("left bottom");
        Assert.True(pm.SlowMotion.isPlaying);
        Assert.Equal("0", pm.orbText.text);
        Assert.True(Time.timeScale < 1.01f);
    }

    [Fact]
    public void AbilityWithTooFewOrbsPlaysTheFailSoundAndSpendsNothing()
    {
        PlayerMovement pm = World.Game();
        // Five orbs are too few for the bottom ability, so the swipe must play the fail sound and
        // leave the count at 5.
        World.Set(pm, "OrbCount", 5);
        Host.Run("left bottom");
        Assert.True(pm.AbilityFail.isPlaying);
        Assert.False(pm.SlowMotion.isPlaying);
        Assert.Equal(5, World.Get<int>(pm, "OrbCount"));
    }

    [Fact]
    public void OrbsDropFromTheSpawnerAddOneOnTouchAndVanishAfterTenSeconds()
    {
        PlayerMovement pm = World.Game();
        // Waits up to 20 s of game time for the first object tagged Orb, and takes the drop time
        // from the frame it is first seen.
        Assert.True(World.Until(() => EngineHost.Objects.Any(o => o.tag == "Orb"), 20));
        GameObject orb = EngineHost.Objects.First(o => o.tag == "Orb");
        float dropped = Time.time;
        // Within 3 s the player must collect the orb: the counter reads 1, the orb is inactive and
        // an object named OrbHit exists.
        Assert.True(World.Until(() => pm.orbText.text == "1", 3));
        Assert.False(orb.activeSelf);
        Assert.Contains(EngineHost.Objects, o => o.name == "OrbHit");
        // The orb leaves EngineHost.Objects 10 s after it dropped, give or take 0.05 s, even
        // though it was collected earlier, so its lifetime runs from the drop.
        World.Until(() => !EngineHost.Objects.Contains(orb), 11);
        Assert.InRange(Time.time - dropped, 9.95f, 10.05f);
    }

    [Fact]
    public void SawCarriesAnOrbWhenTheRollPasses()
    {
        World.Game("BottomTraps");
        GameObject saw = World.Control.BottomTrapsL[0];
        // Seeding after the scene is built fixes the later draws of UnityEngine.Random. The test
        // relies on them for the roll to pass and then looks for an orb at the saw's OrbPos x.
        UnityEngine.Random.InitState(5);
        World.Until(() => saw.activeSelf, 10);
        Assert.Contains(EngineHost.Objects, o => o.tag == "Orb" && o.transform.position.x == saw.GetComponent<SawControls>().OrbPos.position.x);
    }

    [Fact]
    public void TrapsSpawnAtTheirStartPointMoveAndGoBackToTheirPoolBehindThePlayer()
    {
        World.Game("TopTraps");
        GameController gc = World.Control;
        GameObject swing = gc.TopTrapsL[0];
        Transform blade = swing.GetComponentInChildren<RotateSwing>().transform;
        // The swing must appear within 7 s at TopStartPos x, within 0.2, and its blade must have
        // turned after 5 frames.
        Assert.True(World.Until(() => swing.activeSelf, 7));
        Assert.Equal(gc.TopStartPos.transform.position.x, swing.transform.position.x, 0.2f);
        Host.Frames(5);
        Assert.NotEqual(0, blade.rotation.z);
        // Within 6 s more it is inactive and back in the controller's TopTraps list, which is read
        // by name.
        Assert.True(World.Until(() => !swing.activeSelf, 6));
        Assert.Contains(swing, World.Get<IList>(gc, "TopTraps").Cast<GameObject>());
        // A second World.Game call starts a new scene for the melee enemy, which must move left
        // within a single frame.
        World.Game("Enemy2Traps");
        GameObject melee = World.Control.Enemy2TrapsL[0];
        Assert.True(World.Until(() => melee.activeSelf, 7));
        float x = melee.transform.position.x;
        Host.Frames(1);
        Assert.True(melee.transform.position.x < x);
    }

    [Fact]
    public void FloorTilesRecycleAndAGapLeavesRoomThenMovesTheLevel()
    {
        PlayerMovement pm = World.Game("gap");
        SpawnBackGround back = World.Background;
        // During a gap a Tile already sits beyond x 15. When the gap ends, the level has shifted
        // up or down by exactly 1, to three decimals.
        Assert.True(World.Until(() => back.CreatingGap, 4));
        Assert.Contains(EngineHost.Objects, o => o.name == "Tile" && o.transform.position.x > 15);
        float level = back.EnviromentControlls.transform.position.y;
        Assert.True(World.Until(() => !back.CreatingGap, 4));
        Assert.Equal(1, Mathf.Abs(back.EnviromentControlls.transform.position.y - level), 3);
        // The rightmost tile sits at StartPos height and lies at least 10 + GapDistanceUp − 0.2
        // past the next Floor object; with GapDistanceUp at 3 that is 12.8.
        GameObject last = EngineHost.Objects.Where(o => o.name == "Tile").OrderBy(o => o.transform.position.x).Last();
        Assert.Equal(back.StartPos.transform.position.y, last.transform.position.y, 3);
        GameObject before = EngineHost.Objects.Where(o => o.tag == "Floor").OrderBy(o => o.transform.position.x).Reverse().Skip(1).First();
        Assert.True(last.transform.position.x - before.transform.position.x >= 10 + back.GapDistanceUp - 0.2f);
    }

    [Theory]
    [InlineData("BottomTraps", "Death2Audio", "DeathBottom")]
    [InlineData("TopTraps", "Death1Audio", "DeathTop")]
    [InlineData("EnemyTraps", "Death2Audio", "DeathBottom")]
    [InlineData("Enemy2Traps", "Death1Audio", "DeathTop")]
    [InlineData("gap", "Death3Audio", "DeathTop")]
    public void DeathsPlayTheirSoundAndAnimationSinkAndShowTheScreenTwoSecondsLater(string cause, string audio, string trigger)
    {
        // Each row names a cause, the death AudioSource field and the trigger left set on the
        // Animator. GetField without binding flags finds only public fields, so each of these
        // fields must be public.
        PlayerMovement pm = World.Game(cause);
        World.Meet(cause);
        Assert.True(GlobalInfo.PlayerIsDead);
        Assert.True(((AudioSource)typeof(PlayerMovement).GetField(audio).GetValue(pm)).isPlaying);
        Assert.True(pm.GetComponent<Animator>().GetBool(trigger));
        float died = Time.time;
        // One frame after death, velocity.y is exactly −3.
        Host.Frames(1);
        Assert.Equal(-3, pm.GetComponent<Rigidbody2D>().velocity.y);
        // The death screen must show between 1.95 and 2.1 s after the death frame.
        Assert.True(World.Until(() => World.Control.UIcontrols.activeSelf, 3));
        Assert.InRange(Time.time - died, 1.95f, 2.1f);
    }

    [Theory]
    [InlineData("BottomTraps")]
    [InlineData("TopTraps")]
    [InlineData("EnemyTraps")]
    [InlineData("Enemy2Traps")]
    [InlineData("gap")]
    public void ShieldTakesOneHitButNotAFall(string cause)
    {
        PlayerMovement pm = World.Game(cause);
        // Three orbs buy the shield. Against every trap it absorbs the hit and plays
        // ShieldBreakAudio, but a fall into the gap still kills.
        World.Set(pm, "OrbCount", 3);
        Host.Run("left middle");
        World.Meet(cause);
        Assert.Equal(cause == "gap", GlobalInfo.PlayerIsDead);
        Assert.Equal(cause != "gap", pm.ShieldBreakAudio.isPlaying);
        GameController gc = World.Control;
        // Bottom and top traps go back to their pools, which are read by name; the melee enemy
        // gets its Death flag instead.
        if (cause == "BottomTraps") Assert.Contains(gc.BottomTrapsL[0], World.Get<IList>(gc, "BottomTraps").Cast<GameObject>());
        if (cause == "TopTraps") Assert.Contains(gc.TopTrapsL[0], World.Get<IList>(gc, "TopTraps").Cast<GameObject>());
        if (cause == "Enemy2Traps") Assert.True(gc.Enemy2TrapsL[0].GetComponent<Animator>().GetBool("Death"));
        // Half a second later the outcome must not have changed, so no later contact with the same
        // trap kills.
        World.Seconds(0.5f);
        Assert.Equal(cause == "gap", GlobalInfo.PlayerIsDead);
    }

    [Fact]
    public void ArcherShowsItsFlyingArrowWithinReachUnlessBlasted()
    {
        PlayerMovement pm = World.Game("EnemyTraps");
        GameObject archer = World.Control.EnemyTrapsL[0];
        GameObject arrow = archer.GetComponent<EnemyAttack>().Arrow;
        // The arrow stays hidden when the archer appears and must show within 5 s, by which time
        // the archer is less than 5.6 ahead of the player.
        Assert.True(World.Until(() => archer.activeSelf, 7));
        Assert.False(arrow.activeSelf);
        Assert.True(World.Until(() => arrow.activeSelf, 5));
        Assert.True(archer.transform.position.x - pm.transform.position.x < 5.6f);
        float x = arrow.transform.position.x;
        Host.Frames(1);
        Assert.True(arrow.transform.position.x < x);

        // In a new scene, one orb pays for the blast and the archer gets its Death flag. Until
        // must then come back false, so in 5 s no arrow shows and the player does not die.
        pm = World.Game("EnemyTraps");
        archer = World.Control.EnemyTrapsL[0];
        World.Until(() => archer.activeSelf, 7);
        World.Set(pm, "OrbCount", 1);
        Host.Run("left top");
        Assert.True(archer.GetComponent<Animator>().GetBool("Death"));
        Assert.False(World.Until(() => archer.GetComponent<EnemyAttack>().Arrow.activeSelf || GlobalInfo.PlayerIsDead, 5));
    }

    [Fact]
    public void DifficultyRampsTimeUpAndTheSpawnWaitDownTogether()
    {
        PlayerMovement pm = World.Game();
        GameController gc = World.Control;
        World.Seconds(6);
        // percent is how far time has moved from 1 toward maxTimeSpeed. With maxTimeSpeed 2 and a
        // scale of 1.5 it is 0.5, and maxSpawnWait must then sit halfway from WaitSave to
        // FixedTime, for example 2 for 3 and 1.
        float percent = (Time.timeScale - 1) / (pm.maxTimeSpeed - 1);
        Assert.InRange(percent, 0.2f, 0.8f);
        Assert.Equal(gc.WaitSave - percent * (gc.WaitSave - gc.FixedTime), gc.maxSpawnWait, 1);
        // After 20 s more, both values have reached their limits, to one decimal.
        World.Seconds(20);
        Assert.Equal(pm.maxTimeSpeed, Time.timeScale, 1);
        Assert.Equal(gc.FixedTime, gc.maxSpawnWait, 1);
    }

    [Fact]
    public void PauseShowsDistanceAndHighScoreAndResumeRestoresTime()
    {
        PlayerMovement pm = World.Game();
        World.Seconds(2);
        float scale = Time.timeScale;
        Host.Run("pause");
        UIControls screen = World.Control.UIcontrols.GetComponent<UIControls>();
        // The distance is the ceiling of the screen's x, so 14.2 gives 15; the screen follows the
        // player, as the last test checks.
        int distance = Mathf.CeilToInt(screen.transform.position.x);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Distance Travelled: " + distance, screen.DistanceText.text);
        // The high score equals this run's distance, so no larger score may remain from an earlier
        // test. The same value must be stored through ZPlayerPrefs and in PlayGamesPlatform.Best,
        // which records only while signed in.
        Assert.Equal("High Score: " + distance, screen.HighScore.text);
        Assert.Equal(distance, ZPlayerPrefs.GetInt("HighScore"));
        Assert.Equal(distance, PlayGamesPlatform.Instance.Best["LEADERBOARD_ID"]);
        Assert.True(screen.Resume.activeSelf);
        Host.Run("resume");
        Assert.Equal(scale, Time.timeScale, 2);
        Assert.False(screen.gameObject.activeSelf);
    }

    [Fact]
    public void EverySecondDeathShowsRestartAndPlaysAnAd()
    {
        World.Game("BottomTraps");
        World.Meet("BottomTraps");
        World.Until(() => World.Control.UIcontrols.activeSelf, 3);
        UIControls screen = World.Control.UIcontrols.GetComponent<UIControls>();
        // The first death offers Restart, not Resume, shows no ad and leaves time at exactly 1.
        Assert.True(screen.Restart.activeSelf);
        Assert.False(screen.Resume.activeSelf);
        Assert.Equal(0, Advertisement.Shown);
        Assert.Equal(1, Time.timeScale);
        Host.Run("restart");
        World.Meet("BottomTraps");
        World.Until(() => World.Control.UIcontrols.activeSelf, 3);
        // After a restart, the second death has played one ad, counted by Advertisement.Shown.
        Assert.Equal(1, Advertisement.Shown);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsTheGameAndMainMenuShowsTheNewHighScore()
    {
        PlayerMovement pm = World.Game();
        World.Seconds(2);
        Host.Run("pause");
        string high = World.Control.UIcontrols.GetComponent<UIControls>().HighScore.text;
        Host.Run("restart");
        // Restart reloads build index 1 with a new player near the start. The menu is index 0, and
        // its score text must match the pause screen's High Score text.
        Assert.Equal(1, EngineHost.SceneIndex);
        Assert.NotSame(pm, World.Player);
        Assert.True(World.Player.transform.position.x < 1);
        Host.Run("menu");
        Assert.Equal(0, EngineHost.SceneIndex);
        Assert.Equal(high, World.Main.ScoreText.text);
    }

    [Fact]
    public void BannersShowWithTheMenuAndTheScreenAndGoWhenTheyClose()
    {
        World.Game();
        // BannerView.Showing counts banners loaded and not yet destroyed: none in play, one on
        // pause, none after resume, and one, not two, once the menu replaces the pause screen.
        Assert.Equal(0, BannerView.Showing);
        Host.Run("pause");
        Assert.Equal(1, BannerView.Showing);
        Host.Run("resume");
        Assert.Equal(0, BannerView.Showing);
        Host.Run("pause");
        Host.Run("menu");
        Assert.Equal(1, BannerView.Showing);
    }

    [Fact]
    public void CameraControllerAndBackgroundFollowThePlayerAndTheSwordColliderKeepsItsOffset()
    {
        PlayerMovement pm = World.Game();
        World.Seconds(2);
        float x = pm.transform.position.x;
        // After 2 s the controller, background and screen objects share the player's x to three
        // decimals.
        foreach (string tag in new[] { "GameController", "BackGroundController" })
            Assert.Equal(x, GameObject.FindGameObjectWithTag(tag).transform.position.x, 3);
        Assert.Equal(x, World.Control.UIcontrols.transform.position.x, 3);
        SwordCollider sword = pm.GetComponentInChildren<SwordCollider>();
        // Moving the sword to local (1, 2) must leave the sword collider's x and y offset
        // unchanged after one frame. A rotation y of 0.3 must be copied to the collider within two
        // frames.
        Vector3 gap = pm.Sword.transform.position - sword.transform.position;
        pm.Sword.transform.localPosition = new Vector3(1, 2);
        Host.Frames(1);
        Vector3 now = pm.Sword.transform.position - sword.transform.position;
        Assert.Equal((gap.x, gap.y), (now.x, now.y));
        pm.Sword.transform.rotation = new Quaternion(0f, 0.3f, 0f, 0.95f);
        Host.Frames(2);
        Assert.Equal(0.3f, sword.transform.rotation.y, 3);
    }
}
