/*
 * Every 1.5 seconds, while nothing touches its trigger, this object has a 17 in 100 chance of
 * spawning an orb copy that is destroyed after 10 seconds.
 */
using UnityEngine;

public class OrbOverlap : MonoBehaviour {

    public GameObject Orb;

    private bool Overlap;
    private float timer;

    private void Start()
    {
        timer = 0;
    }
    // Update is called once per frame
    void Update () {
        // The timer resets only when nothing overlaps, so a blocked check is retried every frame
        // until the trigger is clear.
        if (timer > 1.5f && Overlap == false)
        {
            timer = 0;
            if (Random.Range(1, 101) < 18)
            {
                GameObject o = Instantiate(Orb, transform.position, Quaternion.identity);
                Destroy(o, 10);
            }
        }
        // Cleared every frame and set again by OnTriggerStay2D while something stays in the
        // trigger.
        Overlap = false;
        timer += Time.deltaTime;
        
	}

    private void OnTriggerStay2D(Collider2D collision)
    {
        Overlap = true;
    }
}
