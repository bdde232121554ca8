/*
 * Defines the base for usable items: AItem holds scene references and requires Use, and WeaponItem
 * adds helpers for subclasses. A weapon's Start is expected to call SpawnWeapon, which
 * instantiates a prefab from LoadPrefabs under the main hand and caches the slash effect, movement
 * and animators. AttackSurroundings, ReactToDirection and the animation waiter rely on those
 * cached references, and destroying the item also destroys its spawned holder.
 */
using System;
using System.Threading.Tasks;
using Player;
using UnityEngine;

namespace Inventory
{
    [Serializable]
    public abstract class AItem : MonoBehaviour, IItem
    {
        public GameObject player;
        public GameObject mainHand;
        public GameObject slashAnchor;
        public AudioSource audioSource;
        

        public abstract void Use();

        public virtual void SecondaryUse()
        {
            
        }
        
    }

    public abstract class WeaponItem : AItem
    {
        public GameObject slashEffect;
        public GameObject itemHolder;
        public Animator playerAnimator;
        public Animator slashAnimator;
        public SpriteRenderer splashSprite;
        public PlayerMovement movement;
        private float _currentAttackRange = 4;
        protected static readonly int Attack = Animator.StringToHash("attack");
        
        

        public override abstract void Use();

        /// <summary>
        /// Returns before caching anything when the key is not in LoadPrefabs, so movement stays
        /// unset, and AttackSurroundings and ReactToDirection both need it.
        /// </summary>
        protected void SpawnWeapon(string prefabName)
        {
            Debug.Log("WeaponItem: Start");
            var weapon = LoadPrefabs.Instance.GetGameObjectByKey(prefabName);
            if (weapon == null) return;
            itemHolder = Instantiate(weapon, mainHand.transform);
            // Only the first child of the slash anchor becomes the slash effect; without a child,
            // slashEffect keeps whatever reference it already had.
            if (slashAnchor.transform.childCount > 0)
            {
                slashEffect = slashAnchor.transform.GetChild(0).gameObject;
                splashSprite = slashEffect.GetComponent<SpriteRenderer>();
                slashAnimator = slashEffect.GetComponent<Animator>();
            }
            movement = player.GetComponent<PlayerMovement>();
            playerAnimator = player.GetComponent<Animator>();
        }

        public virtual void OnDestroy()
        {
            Destroy(itemHolder);
        }

        protected void SetSlashEffectState(bool active)
        {
            slashEffect.SetActive(active);
        }

        /// <summary>
        /// Yields once per loop while the current state on layer 0 has a normalized time below 1,
        /// meaning it has not yet completed one full pass; a null animator returns at once.
        /// </summary>
        protected async Task AwaitAnimationUntilFinished(Animator animator)
        {
            if (animator == null) return;
            while(IsAnimationNotPlaying(animator))
                await Task.Yield();
        }

        /// <summary>
        /// The circle is centred at origin plus the looking-direction vector, not at origin itself,
        /// and the radius is stored so the gizmo can draw it.
        /// </summary>
        protected void AttackSurroundings(float dmg, float force, Vector2 origin, float radius = 4)
        {
            _currentAttackRange = radius;
            Vector2 direction = movement.GetVectorFromLookingDirection();
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(origin + direction, radius, LayerMask.GetMask("Enemies"));

            foreach (var hitCollider in hitColliders)
            {
                // Trigger colliders are skipped, so only solid colliders on the Enemies layer take
                // hits.
                if(hitCollider.isTrigger) continue;
                
                var enemy = hitCollider.GetComponent<Enemies.Enemy>();
                var health = hitCollider.GetComponent<Health.Health>();
                if (enemy != null)
                {
                    enemy.TakeDamage(dmg, direction * force);
                }

                // An Enemy component takes precedence and receives knockback of direction times
                // force; a plain Health is damaged only when no Enemy is present, so each collider
                // deals one hit.
                if (health != null && enemy == null)
                {
                    health.TakeDamage(dmg);
                }
            }
        }

        /// <summary>
        /// Invokes exactly one callback matching the player's facing; any other Direction value
        /// invokes none.
        /// </summary>
        protected void ReactToDirection(Action down, Action up, Action right, Action left)
        {
            var direction = movement.GetPlayerDirection();
            if (direction == Direction.Down)
                down();
            else if (direction == Direction.Up)
                up();
            else if (direction == Direction.Right)
                right();
            else if (direction == Direction.Left)
                left();
        }

        /// <summary>
        /// Draws the last attack radius around the item's own position, not around the offset
        /// centre that OverlapCircleAll uses.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, _currentAttackRange);
        }

        protected bool IsAnimationNotPlaying(Animator animator)
        {
            return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
        }
    }
}
