/*
 * Tracks a float health pool that other scripts lower with TakeDamage and raise with
 * IncreaseHealth, invoking the matching delegate before each change. At zero or below it fires
 * OnDeath and, unless destroyOnDeath is off, destroys the object; each hit also spawns an optional
 * blood prefab 0.2 units below the object.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Health
{
    public class Health : MonoBehaviour
    {
        [FormerlySerializedAs("Bloodprefab")]
        public GameObject bloodPrefab;

        public float currentHealth = 100;
        public float maxHealth = 100;

        public bool destroyOnDeath = true;
        

        public OnDamageDelegate OnDamage;
        public OnHealDelegate OnHeal;
        public OnDeathDelegate OnDeath;

        public void TakeDamage(float damage)
        {
            OnDamage?.Invoke(damage);
            currentHealth -= damage;
            // Die runs on every hit while health stays at or below zero, so OnDeath can fire more
            // than once before destruction completes.
            if (currentHealth <= 0)
            {
                Die();
            }

            // Blood still spawns on the killing hit, because Destroy only takes effect at the end
            // of the frame.
            if (bloodPrefab == null) return;
            Vector3 position = transform.position;
            Instantiate(bloodPrefab,
                new Vector3(position.x, position.y - 0.2f, position.z), Quaternion.identity);
        }

        public void IncreaseHealth(float amount)
        {
            OnHeal?.Invoke(amount);
            currentHealth = Mathf.Clamp(currentHealth + amount, 0, maxHealth);
        }

        void Die()
        {
            OnDeath?.Invoke();
            if (destroyOnDeath)
                Destroy(gameObject);
        }
    }
}
