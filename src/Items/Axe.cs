/*
 * Axe weapon for the player. Start spawns the held axe and caches its sprite renderer and swing
 * sound. Each Use damages targets around the player, damages Health objects on the Trees layer in
 * a small circle just ahead, and aims the slash effect by facing direction. It then plays the
 * slash animation, sound and player attack trigger, and hides the effect once the slash animation
 * has finished.
 */
using Health;
using UnityEngine;

namespace Items
{
    public class Axe : Inventory.WeaponItem
    {
        private AudioClip _swingSound;
        private SpriteRenderer _axeSprite;

        private void Start()
        {
            SpawnWeapon("Axe");
            // Reads itemHolder right after SpawnWeapon in the same Start. Use flips this renderer
            // for the right-facing case.
            _axeSprite = itemHolder.GetComponent<SpriteRenderer>();
            _swingSound = LoadPrefabs.Instance.GetAudioByKey("SwordSwing");
        }

        /// <summary>
        /// async void: control returns to the caller at the first await, so callers cannot wait for
        /// the swing to end. The effect is switched off later, from the continuation.
        /// </summary>
        public override async void Use()
        {
            AttackSurroundings(15, 6, gameObject.transform.position, 1.1f);
            // Trees take 35 damage within radius 1.1, centred one unit ahead of the player because
            // FallTrees adds the facing vector to the origin.
            FallTrees(35, 1, gameObject.transform.position, 1.1f);
            SetSlashEffectState(true);
            // The four lambdas are, in order, up, down, right and left. Only the right case flips
            // the axe sprite, and only the up case flips the slash on both axes.
            ReactToDirection(
                () => // Up
                {
                    slashAnchor.transform.localPosition = new Vector3(0.1f, -0.81f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = true;
                    splashSprite.flipY = true;
                    _axeSprite.flipX = false;
                },
                () => //Down
                {
                    slashAnchor.transform.localPosition = new Vector3(0.11f, 1.04f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = false;
                    splashSprite.flipY = false;
                    _axeSprite.flipX = false;
                },
                () => //Right
                {
                    slashAnchor.transform.localPosition = new Vector3(1.03f, 0f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0f, 0, 90f);
                    splashSprite.flipY = true;
                    splashSprite.flipX = false;
                    _axeSprite.flipX = true;
                },
                () => //Left
                {
                    slashAnchor.transform.localPosition = new Vector3(-1f, 0f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0f, 0, 90f);
                    splashSprite.flipY = false;
                    splashSprite.flipX = false;
                    _axeSprite.flipX = false;
                }
            );

            // The clip is not restarted while it is already playing, so a quick repeated Use does
            // not cut the current slash short.
            if (IsAnimationNotPlaying(slashAnimator))
                slashAnimator.Play("SwordSlash");
            audioSource.PlayOneShot(_swingSound);
            playerAnimator.SetTrigger(Attack);
            // The effect stays visible until the slash animation reports it has finished.
            await AwaitAnimationUntilFinished(slashAnimator);
            SetSlashEffectState(false);
        }

        /// <summary>
        /// Example: with the player at (2,3) facing right, the circle is centred at (3,3) with
        /// radius 1.1, and only Trees-layer colliders are returned.
        /// </summary>
        private void FallTrees(float dmg, float force, Vector2 origin, float radius = 4f)
        {
            var direction = movement.GetVectorFromLookingDirection();
            var hitColliders = Physics2D.OverlapCircleAll(origin + direction, radius, LayerMask.GetMask("Trees"));
            foreach (var currentCollider in hitColliders)
            {
                // Trigger colliders on the Trees layer are ignored, so only solid tree colliders
                // are hit.
                if (currentCollider.isTrigger)
                {
                    continue;
                }

                // Colliders without a Health component get no particles and no damage.
                var tree = currentCollider.GetComponent<Health.Health>();

                if (tree == null)
                {
                    continue;
                }

                // The three particle effects are created as children of the hit collider's
                // transform, before the damage is applied.
                Instantiate(LoadPrefabs.Instance.GetParticleByKey("Leaf"), currentCollider.transform);
                Instantiate(LoadPrefabs.Instance.GetParticleByKey("Random"), currentCollider.transform);
                Instantiate(LoadPrefabs.Instance.GetParticleByKey("Wood"), currentCollider.transform);
                tree.TakeDamage(dmg);
            }
        }
    }
}
