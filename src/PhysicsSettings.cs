using UnityEngine;

public class PhysicsSettings : MonoBehaviour
{
    [SerializeField] private bool reuse = false;
    // Start is called before the first frame update
    void Start()
    {
        // When true, callbacks share one reused Collision2D, so it must not be kept.
        Physics2D.reuseCollisionCallbacks = reuse;
    }
}
