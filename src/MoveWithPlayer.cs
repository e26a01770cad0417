/*
 * Keeps this object at a fixed horizontal offset from the Player-tagged object, measured once in
 * Start, while holding its own y.
 */
using UnityEngine;

public class MoveWithPlayer : MonoBehaviour {
    private GameObject Player;
    private float offset;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        offset = Player.transform.position.x - transform.position.x;
    }

    void Update()
    {
        transform.position = new Vector3(Player.transform.position.x-offset, transform.position.y);
    }
}
