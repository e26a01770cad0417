/*
 * Saw trap that, once traps are deactivated, hides its particles, stops its sound and lets objects
 * pass through. Each time it is enabled it may drop an orb that lasts a short time.
 */
using UnityEngine;

public class SawControls : MonoBehaviour
{
    public GameObject Orb;
    public Transform OrbPos;
    public GameObject Particles;
    private CircleCollider2D col;
    private AudioSource sound;
    // Start is called before the first frame update
    void Start()
    {
        col = GetComponent<CircleCollider2D>();
        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalInfo.DeActivateTraps)
        {
            Particles.SetActive(false);
            sound.Stop();
            col.isTrigger = true;
        }
    }
    private void OnDisable()
    {
        col.isTrigger = false;
        Particles.SetActive(true);
    }
    private void OnEnable()
    {
        // Range(1,101) gives 1 to 100, and 34 of those values pass, so there is a 34% chance of an
        // orb. The orb is destroyed after 10 seconds.
        if (Random.Range(1,101) < 35)
        {
            GameObject temp = Instantiate(Orb, OrbPos.position, Quaternion.identity);
            Destroy(temp, 10);
        }
    }
}
