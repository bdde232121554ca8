/*
 * Wand weapon that throws a fan of axe projectiles. Update advances a timer every frame. Each Use
 * refreshes the projectile count and cooldown from player stats, then calls FireAxe, which fires a
 * volley only when the timer exceeds the cooldown and then resets the timer to zero. Each
 * projectile gets a rotated direction, a randomised impulse, a fixed spin and its Projectile
 * fields.
 */
using Player;
using UnityEngine;


namespace Items
{
    public class Wand : Inventory.WeaponItem
    {
        private int projectileCount = 1;
        private float coolDown = 0.5f;
        /// <summary>
        /// Seconds since the last volley. Update adds deltaTime and FireAxe sets it back to 0.
        /// </summary>
        private float timer = 0.5f;

        void Start()
        {
            SpawnWeapon("Wand");
        }

        public override void Use()
        {
            var damageMultiplier = PlayerStats.Instance.GetStatByName("DamageMultiplier");

            // The cast truncates the stat. For example, 2.7 becomes 2 projectiles.
            projectileCount = (int) PlayerStats.Instance.GetStatByName("AxeCount");

            coolDown = PlayerStats.Instance.GetStatByName("AxeCooldown");
            FireAxe(10f * damageMultiplier, 6f);
        }

        protected void FireAxe(float dmg, float force)
        {
            // Strict comparison: a volley fires only once more time has passed than the cooldown.
            if (coolDown < timer)
            {
                var axe = LoadPrefabs.Instance.GetGameObjectByKey("AxeThrow");

                for (int i = 0; i < projectileCount; ++i)
                {
                    var obj = Instantiate(axe,
                        gameObject.transform.position, Quaternion.identity);
                    var mov = player.GetComponent<PlayerMovement>();
                    var starMultiplier = mov.IsRunning()
                        ? 1.4f
                        : 1f; //if player is running, make the star travel further.

                    // Base direction is the average of up and facing, so facing right gives (0.5,
                    // 0.5). For 3 projectiles, the first angle is -1·30/3 = -10 with a step of 10,
                    // giving -10, 0 and 10 degrees.
                    var dir = Rotate((Vector2.up + mov.GetVectorFromLookingDirection()) / 2,
                        -Mathf.Floor(projectileCount / 2) * 30f / projectileCount + i * (30 / projectileCount));

                    // Impulse strength is force × 1.4 when the player is moving, times a random
                    // factor from 1 to 1.4. dir is not normalised, so its length scales the push
                    // too.
                    obj.GetComponent<Rigidbody2D>().AddForce(
                        dir * (force * starMultiplier * Random.Range(1f, 1.4f)),
                        ForceMode2D.Impulse);

                    obj.GetComponent<Rigidbody2D>().AddTorque(10f, ForceMode2D.Impulse);
                    
                    var proj = obj.GetComponent<Projectile>();
                    proj.player = player;
                    proj.damage = dmg;
                    proj.force = 1f;
                    // The projectile stores the facing vector, not the rotated throw direction.
                    proj.direction = mov.GetVectorFromLookingDirection();
                }

                timer = 0f;
            }
        }

        void Update()
        {
            timer += Time.deltaTime;
        }

        /// <summary>
        /// Rotates counter-clockwise by the given degrees. For example, (1,0) rotated by 90 gives
        /// about (0,1).
        /// </summary>
        public Vector2 Rotate(Vector2 v, float degrees)
        {
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

            // Both originals are copied first because the new y needs the old x after x is
            // overwritten.
            float tx = v.x;
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }
    }
}
