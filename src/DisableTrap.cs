using UnityEngine;

/// <summary>
/// Sits on the object that carries a trap's collider: for TOP the swing's child, for BOTTOM the
/// trap itself. DisableThisTrap hands that object back to its pool.
/// </summary>
public class DisableTrap : MonoBehaviour
{
    public GameController.TrapList TrapType;
    private GameController gameController;

    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    public void DisableThisTrap()
    {
        gameController.DeActivateTrap(gameObject, TrapType);
    }
}
