using UnityEngine;

/// <summary>
/// An enemy attacks when the player enters its trigger: an archer (one with an Arrow) shows its
/// arrow, which flies on its own TrapMove; a melee enemy kills at once. A killed or blasted enemy
/// attacks no more until it is shown again.
/// </summary>
public class EnemyAttack : MonoBehaviour
{
    public GameObject Arrow;
    private GameController gameController;
    private Animator anim;
    private bool dead;

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        dead = false;
    }

    void Update()
    {
        if (GlobalInfo.DeActivateTraps && !dead)
        {
            KillEnemy();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (dead || collision.tag != "Player")
        {
            return;
        }
        if (Arrow != null)
        {
            Arrow.SetActive(true);
        }
        else
        {
            gameController.PlayerDied(false, this);
        }
    }

    // called through PlayerMovement when a shield takes the attack
    public void KillEnemy()
    {
        dead = true;
        anim.SetTrigger("Death");
    }
}
