/*
 * Each frame, places this object at the target's position plus offset, rotated about axis by
 * Time.time * speed * -10 degrees. The object therefore orbits the target at a steady rate.
 */
using UnityEngine;

namespace Enemies
{
    public class RotateAround : MonoBehaviour
    {
        public GameObject target;

        [SerializeField]
        private Vector3 offset;

        [SerializeField]
        private float speed;

        [SerializeField]
        private Vector3 axis;
        
        private void Update()
        {
            var rot = Quaternion.AngleAxis(Time.time * speed * -10, axis) * offset;
            transform.position = target.transform.position + rot;
        }
    }
}
