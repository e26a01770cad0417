/*
 * Recycles a fixed pool of background segments. Whenever this trigger stops touching a Floor
 * collider, the segment placed longest ago is moved to StartPos and shown. CreatGap delays the
 * next placement until this object has travelled a gap distance. After that, EnviromentControlls
 * is moved up or down, the segment is placed and the flag clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnBackGround : MonoBehaviour
{
    public GameObject StartPos;
    public GameObject BackGround;
    public float MaxLevelDistanceUp = 1f;
    public float MaxLevelDistanceDown = 1f;
    public int poolCount = 6;
    public GameObject EnviromentControlls;
    public float GapDistanceUp = 2f;
    public float GapDistanceDown = 2f;
    public bool CreatingGap;

    private Vector3 StartGap;
    Queue<GameObject> Pool;
    private bool IsUp;
    // Start is called before the first frame update
    void Start()
    {
        Pool = new Queue<GameObject>();
        for (int i = 0; i < poolCount; i++)
        {
            GameObject temp = Instantiate(BackGround);
            temp.SetActive(false);
            Pool.Enqueue(temp);
        }


        // Dequeuing and then re-enqueuing makes the queue a ring, so the segment reused is always
        // the one placed longest ago. poolCount must therefore cover every segment still in view.
        GameObject Temp = Pool.Dequeue();
        Temp.transform.position = StartPos.transform.position;
        Temp.SetActive(true);
        Pool.Enqueue(Temp);
    }
    public void CreatGap(bool up)
    {
        IsUp = up;
        CreatingGap = true;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Floor")
        {
            if (!CreatingGap)
            {
                GameObject Temp = Pool.Dequeue();
                Temp.transform.position = StartPos.transform.position;
                Temp.SetActive(true);
                Pool.Enqueue(Temp);
            }
            else
            {
                StartGap = transform.position;
                StartCoroutine(MakeGap(IsUp));
            }
        }
    }
    private IEnumerator MakeGap(bool isUp)
    {
        if(isUp)
        {
            // Polls once per frame and ends only after this object has moved GapDistanceUp from
            // where the Floor contact ended, which is 2 units by default.
            while (Vector2.Distance(StartGap,transform.position) < GapDistanceUp)
            {
                yield return null;
            }
            EnviromentControlls.transform.position = new Vector2(transform.position.x, transform.position.y + MaxLevelDistanceUp);
        }
        else
        {
            while (Vector2.Distance(StartGap, transform.position) < GapDistanceDown)
            {
                yield return null;
            }
            EnviromentControlls.transform.position = new Vector2(transform.position.x, transform.position.y - MaxLevelDistanceDown);
        }
        GameObject Temp = Pool.Dequeue();
        Temp.transform.position = StartPos.transform.position;
        Temp.SetActive(true);
        Pool.Enqueue(Temp);
        CreatingGap = false;
    }
}
