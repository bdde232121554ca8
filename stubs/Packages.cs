// Stand-in for the packages the scripts use beside the engine: URP's Light2D, Cinemachine's
// virtual camera and its noise, and A* Pathfinding's AIPath and AIDestinationSetter (AIPath walks
// its body straight toward the target at maxSpeed while canMove).
using UnityEngine;

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
    }
}

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
    }
}

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }

    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 1;
        public float endReachedDistance = 0.2f;
        public bool canMove = true;

        public Vector3 desiredVelocity { get; private set; }

        private void FixedUpdate()
        {
            var target = GetComponent<AIDestinationSetter>()?.target;
            Vector2 toTarget = target != null ? target.position - transform.position : Vector3.zero;
            desiredVelocity = canMove && toTarget.magnitude > endReachedDistance
                ? (Vector3) (toTarget.normalized * maxSpeed)
                : Vector3.zero;
            if (desiredVelocity == Vector3.zero) return;

            var step = (Vector2) desiredVelocity * Time.deltaTime;
            if (GetComponent<Rigidbody2D>() is { } body) body.MovePosition(body.position + step);
            else transform.position += (Vector3) step;
        }
    }
}
