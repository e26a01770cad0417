/*
 * Swings the object back and forth about its z axis, reversing direction every `time` seconds.
 * While traps are deactivated, its collider becomes a trigger.
 */
using UnityEngine;

public class RotateSwing : MonoBehaviour
{
    public float RotateSpeed = 0.5f;
    public float time = 1f;
    private float timer;
    private CircleCollider2D col;
    private bool first = true;
    // Start is called before the first frame update
    void Start()
    {
        timer = 0f;
        col = gameObject.GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalInfo.DeActivateTraps)
        {
            col.isTrigger = true;
        }

        if (first)
        {
            // The first period runs at half speed and covers half an arc, which roughly centres
            // the later full swings on the start angle. Multiplying by Time.timeScale stops the
            // swing while time is frozen.
            gameObject.transform.Rotate(0f, 0f, RotateSpeed / 2f * Time.timeScale);
        }
        else
        {
            gameObject.transform.Rotate(0f, 0f, RotateSpeed * Time.timeScale);
        }
        if (timer > time)
        {
            first = false;
            timer = 0f;
            RotateSpeed *= -1f;
        }
        timer += Time.deltaTime;
    }
    private void OnDisable()
    {
        col.isTrigger = false;
    }
}
