/*
 * Checks GameController's rules for trap timing, trap order and gaps, as well as swipe handling,
 * arrows and the stored high score. Most tests start a game with World.Game, keeping only the
 * named trap pools, and advance scaled time with World.Until or World.Seconds. Private fields such
 * as LastTrap are forced by reflection through World.Set.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RuleTests
{
    [Fact]
    public void ChangeTrapGapClampsBetweenFixedTimeAndTheStartValue()
    {
        EngineHost.Reset();
        var gc = new GameObject().AddComponent<GameController>();
        gc.FixedTime = 3;
        gc.WaitSave = 6;
        gc.maxSpawnWait = 5;
        // The change is added and the result clamped to [FixedTime, WaitSave]. For example, 5 − 4
        // = 1 becomes 3, 3 + 10 = 13 becomes 6, and 6 − 1.5 = 4.5 is kept.
        gc.ChangeTrapGap(-4);
        Assert.Equal(3, gc.maxSpawnWait);
        gc.ChangeTrapGap(10);
        Assert.Equal(6, gc.maxSpawnWait);
        gc.ChangeTrapGap(-1.5f);
        Assert.Equal(4.5f, gc.maxSpawnWait);
    }

    [Fact]
    public void NoTrapSpawnsBeforeFixedTimeAndOneIsCertainByTheMaxWait()
    {
        World.Game("BottomTraps", "TopTraps", "EnemyTraps", "Enemy2Traps");
        GameController gc = World.Control;
        float start = Time.time;
        // Concat is deferred, so each check inside Until reads the pools' current objects.
        var traps = gc.BottomTrapsL.Concat(gc.TopTrapsL).Concat(gc.EnemyTrapsL).Concat(gc.Enemy2TrapsL);
        Assert.True(World.Until(() => traps.Any(t => t.activeSelf), 7));
        // Spawns are rolled on checks, so the latest allowed time is WaitSave plus one
        // CheckInterval.
        Assert.InRange(Time.time - start, gc.FixedTime, gc.WaitSave + gc.CheckInterval);
    }

    [Fact]
    public void NoEnemyIsRolledRightAfterAnUpwardGapOrWhileATopTrapIsOut()
    {
        World.Game("TopTraps", "EnemyTraps");
        GameController gc = World.Control;
        GameObject swing = gc.TopTrapsL[0], archer = gc.EnemyTrapsL[0];
        // Forcing an upward gap as the last trap means the next roll cannot be an enemy, so the
        // swing must come first.
        World.Set(gc, "LastTrap", GameController.TrapList.GAPUP);
        Assert.True(World.Until(() => swing.activeSelf || archer.activeSelf, 7));
        Assert.False(archer.activeSelf);
        // Waits until the swing leaves; the archer must not appear while the swing is still out.
        World.Until(() => archer.activeSelf || !swing.activeSelf, 10);
        Assert.False(archer.activeSelf);
    }

    [Fact]
    public void GapIsRolledOnlyInTheFirstCheckPastFixedTimeAndNeverTwiceInARow()
    {
        World.Game();
        SpawnBackGround back = World.Background;
        // Gaps stay off until the first check past FixedTime has gone by, then the chance is set
        // to 100; no gap may follow.
        World.Seconds(World.Control.FixedTime + 2 * World.Control.CheckInterval);
        World.Control.GapChance = 100;
        Assert.False(World.Until(() => back.CreatingGap, 5));

        World.Game("gap");
        back = World.Background;
        // With gaps on, a last trap of GAPDOWN must block another gap.
        World.Set(World.Control, "LastTrap", GameController.TrapList.GAPDOWN);
        Assert.False(World.Until(() => back.CreatingGap, 5));
    }

    [Fact]
    public void SwipeInsideTheDeadZoneDoesNothing()
    {
        PlayerMovement pm = World.Game();
        World.Seconds(0.5f);
        Host.Touch(500, 500, TouchPhase.Began);
        // A 100-pixel vertical swipe lies inside the dead zone, so there is no jump, no movement
        // and no jump sound.
        Host.Touch(500, 600, TouchPhase.Moved);
        Host.Touch(500, 600, TouchPhase.Ended);
        World.Seconds(0.2f);
        Assert.Equal(0, pm.transform.position.y, 3);
        Assert.DoesNotContain(pm.JumpAudio, a => a.isPlaying);
    }

    [Fact]
    public void ArrowNotAboveThePlayerIsHiddenWithoutHarm()
    {
        PlayerMovement pm = World.Game("EnemyTraps");
        GameObject arrow = World.Control.EnemyTrapsL[0].GetComponent<EnemyAttack>().Arrow;
        World.Until(() => arrow.activeSelf, 10);
        Host.Frames(3);
        // Jumping once the arrow is in flight takes the player off its line; the arrow must vanish
        // within two seconds without killing the player.
        Host.Run("up");
        Assert.True(World.Until(() => !arrow.activeSelf || GlobalInfo.PlayerIsDead, 2));
        Assert.False(arrow.activeSelf);
        Assert.False(GlobalInfo.PlayerIsDead);
    }

    [Fact]
    public void HighScoreOnlyRises()
    {
        World.Game();
        // A stored 1000 is above anything one second of play scores, so pausing must neither lower
        // it nor report a score.
        ZPlayerPrefs.SetInt("HighScore", 1000);
        World.Seconds(1);
        Host.Run("pause");
        UIControls screen = World.Control.UIcontrols.GetComponent<UIControls>();
        Assert.Equal("High Score: 1000", screen.HighScore.text);
        Assert.Equal(1000, ZPlayerPrefs.GetInt("HighScore"));
        Assert.Empty(PlayGamesPlatform.Instance.Best);
    }
}
