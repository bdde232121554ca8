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
            _health.OnDamage += _ => OnDamage();
        }

        /// <summary>
        /// Every hit spawns a random blood effect and shakes the camera; an empty bloodEffect list
        /// makes indexing throw.
        /// </summary>
        private void OnDamage()
        {
            var randomIndex = Random.Range(0, bloodEffect.Count);
            Instantiate(bloodEffect[randomIndex], transform.position, Quaternion.identity);

            PlayerCam.Instance.ShakeCamera(shakeIntensity, shakeTime, stopAbrupt);

            // At zero or below the game-over screen is shown and the player object is removed.
            if (_health.currentHealth > 0) return; 
            
            GameOverScreen.SetActive(true);
            Destroy(gameObject);
        }
    }
}
