/*
 * Drives a melee enemy that follows an A* path. TakeDamage pushes it back with an impulse and
 * pauses path movement for stopTime seconds. Update faces the sprite along its movement, plays
 * footsteps and damages the player. The player's Health is held only while the player's collider
 * is inside this enemy's trigger, and hits repeat every attackDelay seconds while it is held and
 * the enemy can move.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Enemies
{
    [RequireComponent(typeof(Health.Health), typeof(CapsuleCollider2D), typeof(Rigidbody2D))]
    [RequireComponent(typeof(AIPath), typeof(AIDestinationSetter))]
    [RequireComponent(typeof(AudioSource))]
    public class Enemy : MonoBehaviour
    {
        [SerializeField]
        private float damage = 10f;

        [SerializeField]
        private float attackDelay = 10f;

        [SerializeField]
        private float stopTime = 0.75f;

        [SerializeField]
        private List<AudioClip> hitSounds;

        [SerializeField]
        private float footStepDelay = 0.2f;

        [SerializeField]
        private AudioClip[] footstepSounds;
        
        [SerializeField]
        private bool playFootsteps = false;

        private GameObject _gfx;
        private SpriteRenderer _spriteRenderer;

        private AIPath _aiPath;

        private Health.Health _playerHealth;

        private float _nextAttackTime;
        private Health.Health _health;
        private Rigidbody2D _rigidbody;

        private AudioSource _audioSource;

        private float _nextWalkSoundTime;

        private void Awake()
        {
            _health = GetComponent<Health.Health>();
            _rigidbody = GetComponent<Rigidbody2D>();
            _aiPath = GetComponent<AIPath>();
            _audioSource = GetComponent<AudioSource>();

            // Keeps Health from destroying this object when its health runs out.
            _health.destroyOnDeath = false;
        }

        private void Start()
        {
            // The first child is taken as the graphics object whose SpriteRenderer is flipped to
            // face left or right.
            _gfx = gameObject.transform.GetChild(0).gameObject;
            _spriteRenderer = _gfx.GetComponent<SpriteRenderer>();
        }

        public void TakeDamage(float dmg, Vector2 force)
        {
            _health.TakeDamage(dmg);
            _rigidbody.AddForce(force, ForceMode2D.Impulse);

            // Attacks require canMove, so none happen during the stun.
            _aiPath.canMove = false;
            _audioSource.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Count)]);
            // Each hit starts its own coroutine, so with overlapping hits movement returns
            // stopTime after the earliest hit.
            StartCoroutine(nameof(StartMoving));
        }

        private IEnumerator StartMoving()
        {
            yield return new WaitForSeconds(stopTime);
            _aiPath.canMove = true;
        }

        private void Update()
        {
            DoWalkSound();
            
            // The ±0.01 dead zone keeps the last facing while horizontal velocity is near zero.
            if (_aiPath.desiredVelocity.x >= 0.01)
                _spriteRenderer.flipX = false;
            else if (_aiPath.desiredVelocity.x <= -0.01)
                _spriteRenderer.flipX = true;

            // Attack Player
            if (_playerHealth == null || !_aiPath.canMove ||
                _playerHealth != null && !(Time.time >= _nextAttackTime)) return;

            // For example, with attackDelay 10 and a hit at time 3, the next hit comes no sooner
            // than 13, and only if the player is still in range.
            _nextAttackTime = Time.time + attackDelay;
            _playerHealth.TakeDamage(damage);
        }

        private void DoWalkSound()
        {
            if (_aiPath.canMove && !(_aiPath.desiredVelocity == Vector3.zero) && Time.time > _nextWalkSoundTime)
            {
                if (!playFootsteps) return;
                
                _nextWalkSoundTime = Time.time + footStepDelay;
                _audioSource.PlayOneShot(
                    footstepSounds[Random.Range(0, footstepSounds.Length)]);
            }   
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (!col.CompareTag("Player")) return;
            // Stays set until the player leaves the trigger. Attacks only happen while it is set.
            _playerHealth = col.GetComponent<Health.Health>();
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            if (!col.CompareTag("Player")) return;
            _playerHealth = null;
        }
    }
}
