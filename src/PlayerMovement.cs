/*
 * Controls the runner. It moves at a constant horizontal speed, jumps and slides on swipes,
 * freezes time while a left swipe opens the ability menu, and spends collected orbs on three
 * abilities. It also handles deaths from traps, arrows and falls. Each frame, Update checks the
 * static death and pause flags, raises Time.timeScale while shortening the GameController spawn
 * window, and checks the ground with two short raycasts before reading input and abilities. A
 * shield absorbs one hit, and ChangeOrbCount keeps the on-screen orb counter in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour {

    private Rigidbody2D rb;
    private Animator anim;
    private SwipeControls swipecontrols;
    private bool isGrounded = true;
    /// <summary>
    /// Cleared by the NotSliding animation event or by a jump; while it is set, no new slide
    /// starts.
    /// </summary>
    private bool isSliding;
    /// <summary>
    /// Remembers a swipe down, so the slide can start on a later frame once the runner is grounded
    /// and not sliding.
    /// </summary>
    private bool SlideActive;
    private Vector3 RayOffset, RayOffset2;

    /// <summary>
    /// Seconds since the last jump; the ground check is skipped for 0.15 seconds after a jump so
    /// takeoff is not read as landing.
    /// </summary>
    private double timer;
    private GameController gameController;

    private int ground;

    private int OrbCount;
    private bool Shield;

    /// <summary>
    /// Seconds into the difficulty ramp, in scaled time; the bottom ability resets it.
    /// </summary>
    private double increaseTimer;
    private bool frozen;

    /// <summary>
    /// Time scale at the start of the ramp; maxTimeSpeed is the time scale at its end.
    /// </summary>
    private float StartTime = 1;
    public float jumpForce = 5;
    public float RunSpeed = 1;
    [Range(1, 2)]
    public float maxTimeSpeed = 1;
    public float TimeToMax = 15;

    public GameObject OrbHit;
    public GameObject Sword;
    public Animator ExplosionAnim;

    public Text orbText;

    public AudioSource AbilityFail, SlideAudio;
    public AudioSource[] JumpAudio;
    public AudioSource ExplosionAudio, SlowMotion, ShieldAudio, ShieldBreakAudio;
    public AudioSource Death1Audio, Death2Audio, Death3Audio;

    public GameObject ShieldImage;

    public GameObject AbilityTop, AbilityMiddle, AbilityBottom;
    public Image AbilityTopS, AbilityMiddleS, AbilityBottomS;
    public GameObject AbilityGroup;
    private float TimeSave = 1;

    /// <summary>
    /// After an arrow hit, further arrow hits are ignored until ArrowCounter passes 2, which takes
    /// three more frames.
    /// </summary>
    private int ArrowCounter;
    private bool ArrowAllowed = true;
	// Use this for initialization
	void Start () {
        orbText.text = string.Empty + OrbCount;

        ShieldImage.SetActive(false);
        AbilityTop.SetActive(false);
        AbilityMiddle.SetActive(false);
        AbilityBottom.SetActive(false);
        AbilityGroup.SetActive(false);
        increaseTimer = 0;
        ground = Animator.StringToHash("Grounded");
        GlobalInfo.PlayerIsDead = false;
        GlobalInfo.IsPaused = false;
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        timer = 0;
        RayOffset = new Vector3(0.3f, 0,0);
        RayOffset2 = new Vector3(-0.4f, 0, 0);
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
        swipecontrols = GetComponent<SwipeControls>();
        anim.SetBool(ground, true);
	}
	
	// Update is called once per frame
	void Update () {
        if (GlobalInfo.PlayerIsDead)
        {
            // After death, only a steady downward velocity is kept and all input is skipped.
            rb.velocity = Vector2.down * 3;
            return;
        }
        if (GlobalInfo.IsPaused)
        {
            return;
        }
        IncreaseDifficulty();
        if (timer > 0.15f)
        {
            isGrounded = IsGrounded();
        }
        if (!ArrowAllowed)
        {
            ArrowCounter++;
            if (ArrowCounter > 2)
            {
                ArrowCounter = 0;
                ArrowAllowed = true;
            }
        }
        PlayerControls();
        Abilities();
        // Horizontal speed is forced every frame, while vertical motion is left to physics.
        rb.velocity = new Vector2(RunSpeed, rb.velocity.y);
        timer += Time.deltaTime;
        increaseTimer += Time.deltaTime;
    }

    /// <summary>
    /// Handles at most one action per frame, in this priority: jump, slide, right swipe, first
    /// frame of a left swipe, held left swipe, left release.
    /// </summary>
    private void PlayerControls()
    {
        if (swipecontrols.swipeDown)
        {
            SlideActive = true;
        }
        if (swipecontrols.swipeUp && isGrounded == true)
        {
            timer = 0;
            // Zeroing vertical speed first makes every jump the same height.
            rb.velocity = new Vector2(rb.velocity.x, 0);
            rb.AddForce(Vector2.up * jumpForce);
            anim.SetBool(ground, false);
            isGrounded = false;
            isSliding = false;
            SlideAudio.Stop();
            JumpAudio[Random.Range(0,JumpAudio.Length)].Play();
        }else if ((swipecontrols.swipeDown || SlideActive)  && isGrounded == true && isSliding == false)
        {
            SlideActive = false;
            isSliding = true;
            anim.SetTrigger("Slide");
            SlideAudio.Play();
        }else if (swipecontrols.swipeRight)
        {
            anim.SetTrigger("Right");
        }else if (swipecontrols.swipeLeft && frozen == false)
        {
            // The first frame of a left swipe saves the current time scale and freezes time.
            frozen = true;
            TimeSave = Time.timeScale;
            Time.timeScale = 0;
            
        }else if (swipecontrols.swipeLeft)
        {
            Time.timeScale = 0;
            AbilityGroup.SetActive(true);
            if (swipecontrols.selectedTop == true && swipecontrols.LeftUp == true)
            {
                AbilityTop.SetActive(true);
                AbilityMiddle.SetActive(false);
                AbilityBottom.SetActive(false);
            }else if(swipecontrols.selectedMiddle == true && swipecontrols.LeftLeft == true)
            {
                AbilityTop.SetActive(false);
                AbilityMiddle.SetActive(true);
                AbilityBottom.SetActive(false);
            }else if(swipecontrols.selectedBottom == true && swipecontrols.LeftDown == true)
            {
                AbilityTop.SetActive(false);
                AbilityMiddle.SetActive(false);
                AbilityBottom.SetActive(true);
            }else
            {
                AbilityTop.SetActive(false);
                AbilityMiddle.SetActive(false);
                AbilityBottom.SetActive(false);

                Color white = new Color(255,255,255,1);
                // The drag direction gets full alpha, and the other two icons are dimmed.
                if (swipecontrols.LeftUp)
                {
                    AbilityTopS.color = white;
                    white.a = 0.4f;
                    AbilityMiddleS.color = white;
                    AbilityBottomS.color = white;
                }else if (swipecontrols.LeftLeft)
                {

                    AbilityMiddleS.color = white;
                    white.a = 0.5f;
                    AbilityTopS.color = white;
                    AbilityBottomS.color = white;
                }
                else if (swipecontrols.LeftDown)
                {
                    AbilityBottomS.color = white;
                    white.a = 0.5f;
                    AbilityTopS.color = white;
                    AbilityMiddleS.color = white;
                }
            }
        }else if (!swipecontrols.swipeLeft && frozen)
        {
            frozen = false;
            Time.timeScale = TimeSave;
            AbilityGroup.SetActive(false);
            AbilityTop.SetActive(false);
            AbilityMiddle.SetActive(false);
            AbilityBottom.SetActive(false);
        }
    }

    /// <summary>
    /// Abilities cost orbs: top costs 1 and hides active enemy arrows, middle costs 3 and needs no
    /// shield already up, bottom costs 6 and restarts the ramp timer. Without enough orbs, the fail
    /// sound plays.
    /// </summary>
    private void Abilities()
    {
        if (swipecontrols.AbTop)
        {
            if (OrbCount > 0)
            {
                ExplosionAudio.Play();
                gameController.RemoveActiveTraps();
                ExplosionAnim.SetTrigger("Explosion");
                ChangeOrbCount(-1);
            }
            else
            {
                AbilityFail.Play();
            }
        }
        else if (swipecontrols.AbMiddle)
        {
            if (OrbCount >= 3 && Shield == false)
            {
                ShieldAudio.Play();
                Shield = true;
                ShieldImage.SetActive(true);
                ChangeOrbCount(-3);
            }
            else
            {
                AbilityFail.Play();
            }
        }else if (swipecontrols.AbBottom)
        {
            if (OrbCount >= 6)
            {
                SlowMotion.Play();
                increaseTimer = 0;
                ChangeOrbCount(-6);
            }
            else
            {
                AbilityFail.Play();
            }
        }
    }
    private void DeActivateShield()
    {
        Shield = false;
        ShieldImage.SetActive(false);
        ShieldBreakAudio.Play();
    }
    private void IncreaseDifficulty()
    {
        // Skipped while time is frozen, so the ramp does not run during the ability menu.
        if (Time.timeScale == 0)
        {
            return;
        }
        // Once the time scale reaches maxTimeSpeed, it is held there and the ramp stops.
        if (Time.timeScale >= maxTimeSpeed)
        {
            Time.timeScale = maxTimeSpeed;
        }else if (maxTimeSpeed > StartTime)
        {
            if(increaseTimer < TimeToMax)
            {
                // With StartTime 1, maxTimeSpeed 1.5, TimeToMax 15 and increaseTimer 6, percent is
                // 0.4 and the time scale becomes 1.2. With WaitSave 6 and FixedTime 3, the target
                // wait is 3 + (3 - 1.2) = 4.8.
                float speedDiff = maxTimeSpeed - StartTime;
                float trapDiff = gameController.WaitSave - gameController.FixedTime;
                float percent = ((float) increaseTimer / TimeToMax);
                float temp = trapDiff - (percent * trapDiff);
                float WaitTime = gameController.FixedTime + temp;
                // Passes the difference, so ChangeTrapGap sets maxSpawnWait to the target, clamped
                // to its range.
                gameController.ChangeTrapGap(WaitTime-gameController.maxSpawnWait);
                Time.timeScale = (speedDiff * percent) + StartTime;
            }
        }
    }

    /// <summary>
    /// Casts down from points 0.3 units right and 0.4 units left of the runner, over 0.1 and 0.12
    /// units. The runner counts as grounded only when a ray hits a Floor-tagged collider, and the
    /// animator's Grounded flag is set to match.
    /// </summary>
    private bool IsGrounded()
    {
        RaycastHit2D hit, hit2;
        if (isGrounded)
        {
            hit = Physics2D.Raycast(transform.position + RayOffset, Vector2.down, .1f);
            hit2 = Physics2D.Raycast(transform.position + RayOffset2, Vector2.down, .12f);
        }
        else
        {
            hit = Physics2D.Raycast(transform.position + RayOffset, Vector2.down, .1f);
            hit2 = Physics2D.Raycast(transform.position + RayOffset2, Vector2.down, .12f);
        }

        if (hit || hit2)
        {
            if (hit && hit.transform.tag == "Floor")
            {
                anim.SetBool(ground, true);
                return true;
            }
            else if (hit2 && hit2.transform.tag == "Floor")
            {
                anim.SetBool(ground, true);
                return true;
            }
            else
            {
                anim.SetBool(ground, false);
                return false;
            }
        }
        // Leaving the ground entirely also stops the slide sound.
        SlideAudio.Stop();
        anim.SetBool(ground, false);
        return false;
    }

    // called through animation event
    public void NotSliding()
    {
        // Allows the next slide.
        isSliding = false;
    }
    // called through GameController
    public void KillPlayer(bool IsFall, EnemyAttack en)
    {
        // Ignored once the runner is dead. With the shield up, a non-fall hit breaks the shield
        // and kills the passed enemy if there is one; a fall kills even through the shield.
        if (GlobalInfo.PlayerIsDead == false)
        {
            if (IsFall == false && Shield == true)
            {
                DeActivateShield();
                if (en != null)
                {
                    en.KillEnemy();
                }

            }
            else
            {
                if (IsFall)
                {
                    Death3Audio.Play();
                }
                else
                {
                    Death1Audio.Play();
                }
                GlobalInfo.PlayerIsDead = true;
                anim.SetTrigger("DeathTop");
                Sword.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A trap hit with the shield up breaks the shield and disables that trap, which needs a
    /// DisableTrap component. Without the shield, the runner dies.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (GlobalInfo.PlayerIsDead)
        {
            return;
        }
        if (collision.gameObject.tag == "BottomTrap")
        {
            if (Shield == true)
            {
                DeActivateShield();
                collision.gameObject.GetComponent<DisableTrap>().DisableThisTrap();
            }
            else
            {
                GlobalInfo.PlayerIsDead = true;
                CircleCollider2D check = null;
                // Turns off the trap's CircleCollider2D only if it has one.
                check = collision.gameObject.GetComponent<CircleCollider2D>();
                if (check != null)
                {
                    check.enabled = false;
                }
                Death2Audio.Play();

                anim.SetTrigger("DeathBottom");
            }
        }else if (collision.gameObject.tag == "TopTrap")
        {
            if (Shield == true)
            {
                DeActivateShield();
                collision.gameObject.GetComponent<DisableTrap>().DisableThisTrap();
            }
            else
            {
                Death1Audio.Play();
                GlobalInfo.PlayerIsDead = true;
                anim.SetTrigger("DeathTop");
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GlobalInfo.PlayerIsDead)
        {
            return;
        }
        if (collision.tag == "Arrow" && ArrowAllowed == true)
        {
            ArrowAllowed = false;
            Debug.Log("Collision.Pos = " + collision.transform.position + ", Player = " + transform.position +" "+ Shield);
            // An arrow is lethal only when it is more than 0.05 above the runner: at runner y 1.0,
            // an arrow at 1.1 kills, while one at 1.03 is simply hidden.
            if (collision.transform.position.y > transform.position.y+0.05)
            {
                if (Shield == false)
                {
                    Death2Audio.Play();
                    GlobalInfo.PlayerIsDead = true;
                    anim.SetTrigger("DeathBottom");
                }
                else
                {
                    DeActivateShield();
                    // The return leaves a shield-blocked arrow active.
                    return;
                }
            }
            collision.gameObject.SetActive(false);
        }
        else if (collision.tag == "Orb")
        {
            // The hit effect is destroyed after two seconds, and the orb is hidden rather than
            // destroyed.
            GameObject o = Instantiate(OrbHit, collision.transform.position, Quaternion.identity);
            Destroy(o, 2);
            collision.gameObject.SetActive(false);
            ChangeOrbCount(1);
        }
    }

    private void ChangeOrbCount(int amount)
    {
        // No bounds are checked here; the abilities check the count before spending.
        OrbCount += amount;
        orbText.text = string.Empty + OrbCount;
    }
}
