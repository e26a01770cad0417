/*
 * Makes this object trail Sword with the position offset captured at start. It copies the sword's
 * x and y quaternion components, with y shifted by the start difference, and keeps its own z and
 * w.
 */
using UnityEngine;

public class SwordCollider : MonoBehaviour
{
    public GameObject Sword;
    private Vector3 offset;
    private float RotOffsetY;
    void Start()
    {
        offset = Sword.transform.position - gameObject.transform.position;
        RotOffsetY = Sword.transform.rotation.y - gameObject.transform.rotation.y;
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = Sword.transform.position - offset;
        gameObject.transform.rotation = new Quaternion(Sword.transform.rotation.x, Sword.transform.rotation.y - RotOffsetY, gameObject.transform.rotation.z, gameObject.transform.rotation.w);
    }
}
