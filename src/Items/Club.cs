/*
 * Club weapon that works like the axe's swing, with no tree damage and no flipping of its own
 * sprite. Its damage scales with the player's DamageMultiplier stat, and the slash effect is
 * hidden once the slash animation finishes.
 */
using Inventory;
using UnityEngine;

namespace Items
{
    public class Club : WeaponItem
    {
        private AudioClip _swingSound;

        private void Start()
        {
            SpawnWeapon("Club");
            _swingSound = LoadPrefabs.Instance.GetAudioByKey("SwordSwing");
        }

        public override async void Use()
        {
            // Base damage 20 is scaled by the stat. For example, a multiplier of 1.5 gives 30
            // damage.
            var dmg = 20f * Player.PlayerStats.Instance.GetStatByName("DamageMultiplier");
            AttackSurroundings(dmg, 6, gameObject.transform.position, 1f);
            SetSlashEffectState(true);
            // Same four placements as the axe (up, down, right, left), but only the slash sprite
            // is flipped here.
            ReactToDirection( () => // Up
                {
                    slashAnchor.transform.localPosition = new Vector3(0.1f, -0.81f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = true;
                    splashSprite.flipY = true;
                },
                () => //Down
                {
                    slashAnchor.transform.localPosition = new Vector3(0.11f, 1.04f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = false;
                    splashSprite.flipY = false;
                },
                () => //Right
                {
                    slashAnchor.transform.localPosition = new Vector3(1.03f, 0f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0f, 0, 90f);
                    splashSprite.flipY = true;
                    splashSprite.flipX = false;
                },
                () => //Left
                {
                    slashAnchor.transform.localPosition = new Vector3(-1f, 0f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0f, 0, 90f);
                    splashSprite.flipY = false;
                    splashSprite.flipX = false;
                }
            );
            // Skips restarting the slash clip while one is still running.
            if (IsAnimationNotPlaying(slashAnimator))
                slashAnimator.Play("SwordSlash");
            audioSource.PlayOneShot(_swingSound);
            playerAnimator.SetTrigger(Attack);
            // Use is async void, so the caller resumes here before the slash ends. The effect is
            // hidden only after the animation completes.
            await AwaitAnimationUntilFinished(slashAnimator);
            SetSlashEffectState(false);
        }
    }
}
