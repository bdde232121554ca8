/*
 * Weapon that fires a fan of meteor projectiles. On every call, Use reads the damage multiplier,
 * projectile count and cooldown from PlayerStats. FireMeteor then spawns a volley only if the time
 * since the last volley, counted in Update, exceeds the cooldown. Each meteor gets an impulse
 * along a rotated looking direction and receives its damage and owner.
 */
using Inventory;
using Player;
using UnityEngine;

namespace Items
{
    public class Crystal : WeaponItem
    {
        private int projectileCount = 1;
        private float coolDown = 0.1f;
        /// <summary>
        /// Starting at 1 lets the first use fire immediately whenever the cooldown is under one
        /// second.
        /// </summary>
        private float timer = 1;
        private GameObject _crystalPrefab;

        void Start()
        {
            SpawnWeapon("Crystal");
        }

        public override void Use()
        {
            Debug.Log(timer + " TEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEESTTEEEEST");
            float damageMultiplier = PlayerStats.Instance.GetStatByName("DamageMultiplier");
            projectileCount = (int) PlayerStats.Instance.GetStatByName("CrystalBalls");
            coolDown = PlayerStats.Instance.GetStatByName("CrystalCooldown");
            FireMeteor(60 * damageMultiplier, 20);
        }
        protected void FireMeteor(float dmg, float force)
        {
            if (coolDown < timer)
            {
                GameObject Meteor = LoadPrefabs.Instance.GetParticleByKey("Meteor");

                for (int i = 0; i < projectileCount; i++)
                {
                    var go = Instantiate(Meteor, gameObject.transform.position, Quaternion.identity);
                    var move = player.GetComponent<PlayerMovement>();
                    // The offset in degrees is -floor(n/2)*120/n plus i times the integer 120/n.
                    // For n = 3 that gives -40, 0 and 40; for n = 2 it gives -60 and 0.
                    Vector2 direction = Rotate(move.GetVectorFromLookingDirection(),
                         0-(Mathf.Floor(projectileCount/2)) * 120/projectileCount + i * (120/projectileCount));
                    
                    go.GetComponent<Rigidbody2D>().AddForce(direction * force, ForceMode2D.Impulse);
                    var proj = go.GetComponent<Projectile>();
                    proj.player = player;
                    proj.damage = dmg;
                    // The projectile's hit knockback uses force 1 and the unrotated looking
                    // direction, separate from the launch impulse.
                    proj.force = 1;
                    proj.direction = move.GetVectorFromLookingDirection();

                
                }
                timer = 0;
            }
        }

        void Update()
        {
            timer += Time.deltaTime; 
        }
        
        /// <summary>
        /// Applies a standard 2D rotation, counter-clockwise for positive degrees: rotating (1,0)
        /// by 90 gives about (0,1).
        /// </summary>
        public Vector2 Rotate(Vector2 v, float degrees) {
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
    
            float tx = v.x;
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }
    }
}
