/*
 * Player movement component. Each frame it reads movement input, updates animator parameters and
 * tracks the facing direction. Each physics step it moves the rigidbody and plays footstep clips
 * no more often than the set delay. Facing changes only when input exactly equals one of the four
 * unit vectors, so diagonal, partial or zero input keeps the last facing. Weapons read the facing
 * through GetVectorFromLookingDirection, and the wand reads IsRunning.
 */
using Inventory;
using UnityEngine;

namespace Player
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AudioSource))]
    public class PlayerMovement : MonoBehaviour
    {
        [SerializeField] private float speed = 5f;
        private Rigidbody2D _rigidbody;
        private Vector2 _currentMovement;
        private InputActions _inputActions;
        /// <summary>
        /// The inspector value is the facing used until the first exact cardinal input arrives.
        /// </summary>
        [SerializeField] Direction lookingDirection;
        private Animator _animator;
        /// <summary>
        /// Parameter names are hashed once so that per-frame animator calls avoid string lookups.
        /// </summary>
        private static readonly int Vertical = Animator.StringToHash("Vertical");
        private static readonly int Horizontal = Animator.StringToHash("Horizontal");
        private static readonly int Speed = Animator.StringToHash("Speed");
        private static readonly int MovementDirection = Animator.StringToHash("direction");
        [SerializeField] private AudioClip[] footstepSounds;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private float footStepDelay = 0.2f;
        /// <summary>
        /// Time.time after which the next footstep clip may play.
        /// </summary>
        private float _nextWalkSoundTime = 0f;

        private void Awake()
        {
            // Created in Awake because OnEnable, which runs right after it, enables the Movement
            // action.
            _inputActions = new InputActions();
            _rigidbody = GetComponent<Rigidbody2D>();
            _animator = GetComponent<Animator>();

        }

        private void Update()
        {
            // Read in Update; FixedUpdate moves with the most recent value read here.
            _currentMovement = _inputActions.Player.Movement.ReadValue<Vector2>();
            SetPlayerDirection();

            _animator.SetFloat(Vertical, _currentMovement.y);
            _animator.SetFloat(Horizontal, _currentMovement.x);
            // Zero when idle. For example, (1,0) gives 1 and (0.7,0.7) gives 0.98.
            _animator.SetFloat(Speed, _currentMovement.sqrMagnitude);

        }

        private void SetPlayerDirection()
        {
            // Equals compares exactly, so (0.71,0.71) or (0,0) matches no case and leaves the
            // facing unchanged.
            switch (_currentMovement)
            {
                case var vector when vector.Equals(Vector2.right):
                    // The enum value is passed as a float for the animator's direction parameter.
                    _animator.SetFloat(MovementDirection, (float) Direction.Right);
                    lookingDirection = Direction.Right;
                    break;
                case var vector when vector.Equals(Vector2.left):
                    _animator.SetFloat(MovementDirection, (float) Direction.Left);
                    lookingDirection = Direction.Left;
                    break;
                case var vector when vector.Equals(Vector2.up):
                    _animator.SetFloat(MovementDirection, (float) Direction.Up);
                    lookingDirection = Direction.Up;
                    break;
                case var vector when vector.Equals(Vector2.down):
                    _animator.SetFloat(MovementDirection, (float) Direction.Down);
                    lookingDirection = Direction.Down;
                    break;
            }
        }

        // Other Scripts
        // Check if the player is moving currently
        public bool IsRunning()
        {
            // Any non-zero input counts as running, even a slight stick push.
            return _currentMovement != Vector2.zero;
        }

        // Convert direction enum to normal vector type
        public Vector2 GetVectorFromLookingDirection()
        {
            // Enum values other than the four directions map to the zero vector.
            return lookingDirection switch
            {
                Direction.Up => Vector2.up,
                Direction.Down => Vector2.down,
                Direction.Left => Vector2.left,
                Direction.Right => Vector2.right,
                _ => Vector2.zero
            };
        }

        // Get the direction the player is facing as enum
        public Direction GetPlayerDirection()
        {
            return lookingDirection;
        }

        private void FixedUpdate()
        {
            // The step is input × speed × fixedDeltaTime. For example, (1,0) × 5 × 0.02 moves 0.1
            // units per physics step.
            _rigidbody.MovePosition(_rigidbody.position + _currentMovement * (speed * Time.fixedDeltaTime));
            // Footsteps require movement, at least one clip and an elapsed delay. A delay of 0.2
            // allows at most five clips per second.
            if (_currentMovement != Vector2.zero &&
                footstepSounds.Length > 0 &&
                Time.time > _nextWalkSoundTime)
            {

                _nextWalkSoundTime = Time.time + footStepDelay;
                // The integer Random.Range excludes its maximum, so any index from 0 to Length - 1
                // can be picked.
                audioSource.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
            }
            
        }

        private void OnEnable()
        {
            // Only the Movement action is enabled, not the whole Player action map.
            _inputActions.Player.Movement.Enable();
        }

        private void OnDisable()
        {
            _inputActions.Player.Movement.Disable();
        }
    }
}
