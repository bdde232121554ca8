/*
 * Projectile that damages what it hits on layer 9 and then destroys itself. It is also destroyed
 * if it is found more than 20 units from its player during a check that runs roughly every two
 * seconds; Crystal sets its fields after spawning it.
 */
using UnityEngine;
using Player;

public class Projectile : MonoBehaviour
{
    public Vector2 direction;
    public float damage = 1;
    public float force;
    public GameObject player;
    
    private float _timer = 0;
    
    private float _CountDown = 2;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    


    // Update is called once per frame
    void Update()
    {
        if (_CountDown < _timer)
        {
            if (Vector3.Distance(gameObject.transform.position, player.transform.position) > 20)
            {
                Destroy(gameObject);
            }

            _timer = 0;
        }

        _timer += Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Uses the same dispatch as WeaponItem.AttackSurroundings, with knockback for an Enemy and
        // plain damage for a bare Health; the projectile is destroyed even when neither component
        // is present.
        if (col.gameObject.layer == 9)
        {
            var enemy = col.GetComponent<Enemies.Enemy>();
            var health = col.GetComponent<Health.Health>();
            if (enemy != null)
            {
                enemy.TakeDamage(damage, direction * force);
            }

            if (health != null && enemy == null)
            {
                health.TakeDamage(damage);
            }
            
            Destroy(gameObject);
        }
    }
}
