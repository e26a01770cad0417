using UnityEngine;

public class TrapMove : MonoBehaviour
{
    public float speed = 1f; 
    // Update is called once per frame
    void Update()
    {
        // Moves left along local axes at speed units per second, so it halts while timeScale is 0.
        transform.Translate(Vector2.left * Time.deltaTime * speed);
    }
}
