/*
 * Heals the player while they stand inside this trigger. Entering caches the player's Health,
 * Update adds healAmount each time healInterval has elapsed, and leaving clears the cache.
 */
using Health;
using UnityEngine;

namespace Items
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class HealOnStay : MonoBehaviour
    {
        [SerializeField]
        private float healAmount = 1;
        [SerializeField]
        private float healInterval = 1;
        private Health.Health _playerHealth;

        private float _nextHealTime;
    
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (!col.gameObject.CompareTag("Player")) return;
            _playerHealth = col.gameObject.GetComponent<Health.Health>();
        }

        private void Update()
        {
            // The next heal time persists across visits, so re-entering after the interval has
            // passed heals on the first frame; the cache is null if the player has no Health.
            if (_playerHealth == null || Time.time < _nextHealTime) return;
            _playerHealth.IncreaseHealth(healAmount);
            _nextHealTime = Time.time + healInterval;
            

        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!other.CompareTag("Player")) return;
            Debug.Log("Player Exit");
            _playerHealth = null;
        }
    }
}
