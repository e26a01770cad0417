/*
 * Runs the level's trap cycle: it keeps free and active pools for four kinds of trap, spawns them
 * at fixed start points on a timer, returns them to their pools when they reach this object's
 * trigger, and shows the distance score. Start fills the free pools from the inspector lists. Each
 * unpaused frame, Update picks a trap kind and spawns it with a chance that grows with the time
 * since the last spawn. When no trap spawns, it may instead ask the background to open a gap.
 * OnTriggerEnter2D and DeActivateTrap move traps from an active list back to the end of their free
 * pool. Pause and death come from the static GlobalInfo flags, which PlayerMovement also writes,
 * and PlayerMovement narrows the spawn window through ChangeTrapGap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Hidden in Start, shown while paused, on PauseScene, and two seconds after death.
    /// </summary>
    public GameObject UIcontrols;
    public PlayerMovement Player;
    public Text Score;
    /// <summary>
    /// Spawn points: a trap is moved to the position of its kind's start object each time it is
    /// taken from its pool.
    /// </summary>
    public GameObject BottomStartPos;
    public GameObject TopStartPos;
    public GameObject EnemyStartPos;
    public GameObject Enemy2StartPos;

    /// <summary>
    /// Inspector lists, copied into the private pools in Start so these lists themselves are never
    /// reordered.
    /// </summary>
    public List<GameObject> BottomTrapsL;
    public List<GameObject> TopTrapsL;
    public List<GameObject> EnemyTrapsL;
    public List<GameObject> Enemy2TrapsL;
    /// <summary>
    /// Free pools: spawning takes index 0 and recycling appends, so objects are reused in turn.
    /// </summary>
    private List<GameObject> BottomTraps;
    private List<GameObject> TopTraps;
    /// <summary>
    /// Each Enemy bundles an enemy object with its arrow and arrow start children.
    /// </summary>
    private List<Enemy> EnemyTraps;
    private List<GameObject> Enemy2Traps;

    /// <summary>
    /// Seconds after a spawn or gap before the next roll can happen; also the lower clamp for
    /// maxSpawnWait.
    /// </summary>
    public float FixedTime = 3;
    /// <summary>
    /// Seconds after which the spawn chance reaches 100 percent; shrunk over time by PlayerMovement
    /// through ChangeTrapGap.
    /// </summary>
    public float maxSpawnWait = 6f;
    /// <summary>
    /// Set from the starting maxSpawnWait in Start and used as its upper clamp.
    /// </summary>
    public float WaitSave;
    public float CheckInterval = 0.2f;
    /// <summary>
    /// Percent chance, out of 0 to 100, of asking for a gap when a gap roll happens.
    /// </summary>
    public int GapChance = 20;

    private float SpawnTimeDiff;
    private SpawnBackGround BackGround;

    /// <summary>
    /// GAPUP and GAPDOWN mark background gaps; they are only ever stored in LastTrap.
    /// </summary>
    public enum TrapList
    {
        TOP,
        BOTTOM,
        ENEMY,
        ENEMY2,
        GAPUP,
        GAPDOWN
    };

    /// <summary>
    /// Active lists are in spawn order, so index 0 is the oldest, which OnTriggerEnter2D relies on.
    /// </summary>
    private List<GameObject> BottomActive;
    private List<GameObject> TopActive;
    private List<Enemy> EnemyActive;
    private List<GameObject> Enemy2Active;

    /// <summary>
    /// Seconds since the last spawn or gap; checkTimer counts seconds since the last roll.
    /// </summary>
    private float timer;
    private float checkTimer;
    private TrapList LastTrap;
    private float StartX;

    /// <summary>
    /// Makes sure the death screen coroutine starts only once.
    /// </summary>
    private bool wasDead;

    private void Start()
    {
        // Requires an object tagged BackGroundController with a SpawnBackGround component, or this
        // line throws.
        BackGround = GameObject.FindGameObjectWithTag("BackGroundController").GetComponent<SpawnBackGround>();
        Score.text = "Distance: 0";
        StartX = transform.position.x;
        // Must run before any ChangeTrapGap call, since it becomes the upper clamp.
        WaitSave = maxSpawnWait;
        // Initialized with the same two arguments as in MainMenu.
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
        timer = 0;
        checkTimer = 0;
        // Static fields keep their values across scene loads, so the flags are reset for the new
        // run.
        GlobalInfo.PlayerIsDead = false;
        GlobalInfo.IsPaused = false;
        UIcontrols.SetActive(false);

        SpawnTimeDiff = maxSpawnWait - FixedTime;
        BottomActive = new List<GameObject>();
        TopActive = new List<GameObject>();
        EnemyActive = new List<Enemy>();
        Enemy2Active = new List<GameObject>();

        BottomTraps = new List<GameObject>();
        TopTraps = new List<GameObject>();
        EnemyTraps = new List<Enemy>();
        Enemy2Traps = new List<GameObject>();

        // Scans only direct children. If several children share a tag, the last one wins, and a
        // missing tag leaves that field null.
        foreach (var b in EnemyTrapsL)
        {
            GameObject arrow = null;
            GameObject arrowStart = null;

            foreach (Transform tr in b.transform)
            {
                if (tr.tag == "Arrow")
                {
                    arrow = tr.gameObject;
                }
                else if (tr.tag == "ArrowStart")
                {
                    arrowStart = tr.gameObject;
                }
            }

            EnemyTraps.Add(new Enemy(b, arrow, arrowStart));
        }
        foreach (var b in Enemy2TrapsL)
        {
            Enemy2Traps.Add(b);
        }
        foreach (var b in BottomTrapsL)
        {
            BottomTraps.Add(b);
        }
        foreach (var b in TopTrapsL)
        {
            TopTraps.Add(b);
        }
    }
    // end of start 

    public void PlayerDied(bool isFall, EnemyAttack em)
    {
        // Shield and death handling happen in PlayerMovement.KillPlayer.
        Player.KillPlayer(isFall, em);
    }

    public void ChangeTrapGap(float amount)
    {
        // Adds the change and clamps the result to the range from FixedTime to WaitSave. With
        // FixedTime 3, WaitSave 6 and maxSpawnWait 5, an amount of -3 gives 2, which is raised to
        // 3.
        maxSpawnWait += amount;
        if (maxSpawnWait < FixedTime)
        {
            maxSpawnWait = FixedTime;
        }else if(maxSpawnWait > WaitSave)
        {
            maxSpawnWait = WaitSave;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Returns before the timers advance, so spawning is suspended while paused.
        if (GlobalInfo.IsPaused)
        {
            UIcontrols.SetActive(true);
            return;
        }
        if (GlobalInfo.PlayerIsDead)
        {
            // Update keeps returning here while dead, so this flag is what stops a second
            // coroutine.
            if (!wasDead)
            {
                StartCoroutine(DeathScreenWait());
                wasDead = true;
            }

            return;
        }
        // RemoveActiveTraps raises this flag, and it is cleared here on the next frame that gets
        // this far.
        if (GlobalInfo.DeActivateTraps)
        {
            GlobalInfo.DeActivateTraps = false;
        }
        // Counts horizontal travel from the start position, rounded up: moving 12.3 units shows
        // "Distance: 13m".
        Score.text = "Distance: " + Mathf.CeilToInt(Mathf.Abs(StartX-transform.position.x))+"m";

        // While the background builds a gap, the timer stays at zero, so no roll happens until
        // FixedTime after the gap ends.
        if (BackGround.CreatingGap)
        {
            timer = 0;
        }
        // Rolls only after FixedTime has passed, and at most once per CheckInterval.
        if(timer > FixedTime && checkTimer > CheckInterval)
        {
            SpawnTimeDiff = maxSpawnWait - FixedTime;
            float tempTimer = timer - FixedTime;
            // Rises linearly from 0 at FixedTime to 100 at maxSpawnWait. With FixedTime 3,
            // maxSpawnWait 6 and timer 4.5, that is (1.5/3)*100 = 50 percent. Past maxSpawnWait it
            // exceeds 100, so any roll succeeds.
            float spawnChance = (tempTimer / SpawnTimeDiff) * 100;
            int randomTrap;
            // The integer Random.Range excludes its upper bound. Here it gives 0 to 2, which
            // leaves out the enemy branch while a top trap or a second enemy is active or right
            // after an upward gap.
            if (TopActive.Count > 0 || Enemy2Active.Count > 0 || LastTrap == TrapList.GAPUP)
            {
                randomTrap = Random.Range(0, 3);
            }
            else
            {
                randomTrap = Random.Range(0, 4);
            }
            
            // If the chosen kind's roll fails or its pool is empty, this check spends the window
            // without spawning.
            if (randomTrap == 0)
            {
                if (Random.Range(0f, 100f) < spawnChance && TopTraps.Count > 0)
                {
                    // Takes the oldest free object, places and shows it, then restarts the wait by
                    // zeroing the timer.
                    GameObject tr = TopTraps[0];
                    TopTraps.RemoveAt(0);
                    tr.transform.position = TopStartPos.transform.position;
                    tr.gameObject.SetActive(true);
                    TopActive.Add(tr);
                    timer = 0;
                    LastTrap = TrapList.TOP;
                }
            }else if (randomTrap == 1)
            {
                if (Random.Range(0f, 100f) < spawnChance && BottomTraps.Count > 0)
                {
                    GameObject tr = BottomTraps[0];
                    BottomTraps.RemoveAt(0);
                    tr.transform.position = BottomStartPos.transform.position;
                    tr.gameObject.SetActive(true);
                    BottomActive.Add(tr);
                    timer = 0;
                    LastTrap = TrapList.BOTTOM;
                }
            }else if (randomTrap == 2)
            {
                if (Random.Range(0f, 100f) < spawnChance && Enemy2Traps.Count > 0)
                {
                    GameObject tr = Enemy2Traps[0];
                    Enemy2Traps.RemoveAt(0);
                    tr.transform.position = Enemy2StartPos.transform.position;
                    tr.gameObject.SetActive(true);
                    Enemy2Active.Add(tr);
                    timer = 0;
                    LastTrap = TrapList.ENEMY2;
                }
            }
            else
            {
                if (Random.Range(0f, 100f) < spawnChance && EnemyTraps.Count > 0)
                {
                    Enemy tr = EnemyTraps[0];
                    EnemyTraps.RemoveAt(0);
                    // Also puts the arrow back at its start and hides it, so a reused enemy begins
                    // with no arrow in flight.
                    tr.enemy.transform.position = EnemyStartPos.transform.position;
                    tr.arrow.transform.position = tr.arrowStart.transform.position;
                    tr.arrow.SetActive(false);
                    tr.enemy.SetActive(true);
                    EnemyActive.Add(tr);
                    timer = 0;
                    LastTrap = TrapList.ENEMY;
                }
            }
        }
        // checkTimer has not been reset yet, so these conditions match the block above. If a trap
        // spawned, the timer is now 0 and this block is skipped, so a gap is only tried when
        // nothing spawned.
        if (timer > FixedTime && checkTimer > CheckInterval)
        {
            checkTimer = 0;
            // Gaps are tried only in the first check window after FixedTime and never twice in a
            // row.
            if (timer < FixedTime + CheckInterval && LastTrap != TrapList.GAPUP && LastTrap != TrapList.GAPDOWN)
            {
                // Values 0 to 100, so with GapChance 20 the chance is 20 in 101.
                int c = Random.Range(0, 101);
                if (c < GapChance)
                {
                    // Random.Range(0, 2) returns 0 or 1, so upward and downward gaps are equally
                    // likely.
                    if (Random.Range(0, 2) > 0)
                    {
                        BackGround.CreatGap(true);
                        LastTrap = TrapList.GAPUP;
                    }
                    else {
                        BackGround.CreatGap(false);
                        LastTrap = TrapList.GAPDOWN;
                    }
                    timer = 0;
                }
            }
        }
        // Both timers use scaled time, so they run faster as the time scale rises and stop when it
        // is zero.
        timer += Time.deltaTime;
        checkTimer += Time.deltaTime;

        wasDead = GlobalInfo.PlayerIsDead;
    }
    IEnumerator DeathScreenWait()
    {
        // WaitForSeconds uses scaled time, so the delay stretches or stops with Time.timeScale.
        yield return new WaitForSeconds(2);
        UIcontrols.SetActive(true);
    }

    /// <summary>
    /// Hides the arrow of every active enemy; the enemies themselves stay active.
    /// </summary>
    public void RemoveActiveTraps()
    {
        GlobalInfo.DeActivateTraps = true;
        foreach(Enemy en in EnemyActive)
        {
            en.arrow.SetActive(false);
        }
    }
    /// <summary>
    /// For TOP, ob must be a child of the pooled object, whose parent is looked up. For BOTTOM, ob
    /// must be the pooled object itself. Either must be in its active list, and other kinds are
    /// ignored.
    /// </summary>
    public void DeActivateTrap(GameObject ob, TrapList type)
    {
        if (type == TrapList.TOP)
        {
            int index = TopActive.IndexOf(ob.transform.parent.gameObject);
            GameObject temp =  TopActive[index];
            TopActive.RemoveAt(index);
            temp.SetActive(false);
            TopTraps.Add(temp);
        }
        else if (type == TrapList.BOTTOM)
        {
            int index = BottomActive.IndexOf(ob);
            GameObject temp = BottomActive[index];
            BottomActive.RemoveAt(index);
            temp.SetActive(false);
            BottomTraps.Add(temp);
        }
    }

    /// <summary>
    /// Recycles the oldest active trap of the tag's kind rather than the collider that hit,
    /// assuming traps reach this trigger in spawn order. The matching active list must not be
    /// empty.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "BottomTrap")
        {
            GameObject temp = BottomActive[0];
            BottomActive.RemoveAt(0);
            temp.SetActive(false);
            BottomTraps.Add(temp);
        }else if(collision.tag == "TopTrap")
        {
            GameObject temp = TopActive[0];
            TopActive.RemoveAt(0);
            temp.SetActive(false);
            TopTraps.Add(temp);
        }else if(collision.tag == "Enemy")
        {
            Enemy temp = EnemyActive[0];
            EnemyActive.RemoveAt(0);
            temp.enemy.SetActive(false);
            EnemyTraps.Add(temp);
        }else if(collision.tag == "Enemy2")
        {
            GameObject temp = Enemy2Active[0];
            Enemy2Active.RemoveAt(0);
            temp.SetActive(false);
            Enemy2Traps.Add(temp);
        }
    }

    /// <summary>
    /// Shows the panel only; it does not set GlobalInfo.IsPaused.
    /// </summary>
    public void PauseScene()
    {
        UIcontrols.SetActive(true);
    }
}

/// <summary>
/// Groups an enemy with its arrow and arrow start, found by tag in GameController.Start.
/// </summary>
public class Enemy
{
    public GameObject enemy;
    public GameObject arrow;
    public GameObject arrowStart;

    public Enemy(GameObject e, GameObject a, GameObject aS)
    {
        enemy = e;
        arrow = a;
        arrowStart = aS;
    }
}
