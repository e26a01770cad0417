using UnityEngine;

/// <summary>
/// Lies under the floor: a player who falls into a gap enters it and dies.
/// </summary>
public class FallTrigger : MonoBehaviour
{
    private GameController gameController;

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            gameController.PlayerDied(true, null);
        }
    }
}
