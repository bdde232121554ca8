/*
 * Reacts to each hit on the player. It spawns a random blood effect at the player's position and
 * asks the shared camera to shake with the configured settings. On a lethal hit it also shows the
 * game-over screen and destroys the player.
 */
using System.Collections.Generic;
using Health;
using UnityEngine;

namespace Player
{
    [RequireComponent(typeof(Health.Health))]
    public class PlayerDamageHandler : MonoBehaviour
    {
        public GameObject GameOverScreen;


        [Header("Screen Shake")] [SerializeField]
        private float shakeIntensity = 10f;

        [SerializeField]
        private float shakeTime = 10f;

        [SerializeField]
        private bool stopAbrupt = false;
        
        [Header("Damage Effect")]
        [SerializeField]
        private List<GameObject> bloodEffect;

        private Health.Health _health;

        private void Awake()
        {
            _health = GetComponent<Health.Health>();
            _health.OnDamage += OnDamage;
        }

        private void OnDamage(float damage)
        {
            // The int overload of Random.Range excludes the upper bound, so any bloodEffect entry
            // can be chosen.
            var randomIndex = Random.Range(0, bloodEffect.Count);
            Instantiate(bloodEffect[randomIndex], transform.position, Quaternion.identity);

            PlayerCam.Instance.ShakeCamera(shakeIntensity, shakeTime, stopAbrupt);

            // OnDamage fires before the health drops, so the hit that takes it to zero or below
            // shows the game-over screen and removes the player object.
            if (_health.currentHealth - damage > 0) return; 
            
            // For example, currentHealth 10 and damage 10 leaves 0, so this branch runs.
            GameOverScreen.SetActive(true);
            Destroy(gameObject);
        }
    }
}
