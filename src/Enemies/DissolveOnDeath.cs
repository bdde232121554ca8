/*
 * Replaces instant removal on death with a dissolve. Awake stops Health from destroying the object
 * itself. Each frame once health is zero or below, pathing, physics and animation are switched off
 * and the material's Fade value eases toward zero. When Fade falls to destroyFalloff or below, the
 * object is destroyed.
 */
using Health;
using Pathfinding;
using UnityEngine;

namespace Enemies
{
    public class DissolveOnDeath : MonoBehaviour
    {
        [SerializeField]
        private float dissolveSpeed = 5f;

        [SerializeField]
        private float destroyFalloff = 1f;
    
        [SerializeField]
        private SpriteRenderer spriteRenderer;
        
        private Health.Health _health;
        private AIPath _aiPath;
        private Rigidbody2D _rigidbody2D;
        private Animator _animator;

        private static readonly int DissolveFade = Shader.PropertyToID("Fade");

        private void Awake()
        {
            _health = GetComponent<Health.Health>();
            _aiPath = GetComponent<AIPath>();
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _animator = spriteRenderer.GetComponent<Animator>();

            _health.destroyOnDeath = false;
        }

        private void Update()
        {
            if (_health.currentHealth > 0) return;

            DissolveEnemy();
        }

        private void DissolveEnemy()
        {
            if (_aiPath != null) _aiPath.canMove = false;
            if (_rigidbody2D != null) _rigidbody2D.simulated = false;
            if (_animator != null) _animator.enabled = false;

            var curFade = spriteRenderer.material.GetFloat(DissolveFade);

            if (curFade <= destroyFalloff)
            {
                Destroy(gameObject);
            }
            
            // Lerp with t = deltaTime * dissolveSpeed closes a fixed share of the gap each frame.
            // For example, with Fade 1, speed 5 and a frame of 0.02 seconds, t is 0.1 and Fade
            // becomes 0.9.
            var newFade = Mathf.Lerp(curFade, 0f, Time.deltaTime * dissolveSpeed);
            
            spriteRenderer.material.SetFloat(DissolveFade, newFade); 
            
        }
    }
}
