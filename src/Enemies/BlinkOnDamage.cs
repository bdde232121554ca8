/*
 * Flashes the enemy's sprite when its Health reports damage: each damage event starts a coroutine
 * that sets the material's "hit" value to 1, waits 0.15 seconds, then sets it back to 0.
 */
using System.Collections;
using Health;
using UnityEngine;

namespace Enemies
{
    [RequireComponent(typeof(Health.Health))]
    public class BlinkOnDamage : MonoBehaviour
    {
        [Header("Sprite Renderer where Hit Shader is located")] 
        [SerializeField]
        private SpriteRenderer spriteRenderer;
        
        private Health.Health _health;

        private static readonly int Hit = Shader.PropertyToID("hit");

        private void Start()
        {
            _health = GetComponent<Health.Health>();

            _health.OnDamage += _ => StartCoroutine(nameof(DoHitEffect));
        }

        private IEnumerator DoHitEffect()
        {
            spriteRenderer.material.SetInt(Hit, 1);
            
            yield return new WaitForSeconds(0.15f);
            
            spriteRenderer.material.SetInt(Hit, 0);
        }
    }
}
