/*
 * Drives a patrolling and attacking enemy as a state machine in which each state owns one
 * coroutine. SetState stops the running routine, starts the one for the new state and sets the
 * animator's state integer. Idle waits a random time and then moves to a spot that the movement
 * controller picks. When the vision component reports the player, the enemy chases along its own
 * height and attacks when close. A player attack costs a life and stuns, and CharacterLife's death
 * broadcast ends all of it.
 */
using UnityEngine;
using System.Collections;
using nope.ld35.game;
using nope.ld35.scenario;

namespace nope.ld35.character 
{
    public class Enemy : MonoBehaviour {
        // SETTINGS
        public AudioClip HitClip;
        public AudioClip DeathClip;
        public AudioClip AttackClip;

        [Range(0f, 1f)] public float MinIdle = 0f;
        [Range(0f, 3f)] public float MaxIdle = 1f;
        [Range(0f, 3f)] public float AttackWait = 2f;
        [Range(1f, 2f)] public float StunTime = 5f;
        [Range(1f, 20f)] public float MaxVelocity = 10f;
        [Range(1f, 10f)] public float Acceleration = 5f;
        public SpriteRenderer[] flippable;
        public EnemyMovementController Controller;
        // INTERNALS
        public enum STATES {IDLE, MOVING, PLAYER_VISIBLE, ATTACKING, WAIT_STUN};
        
        public Coroutine CurrentRutine {get; private set;}
        public STATES CurrentState {get; private set;}
        public float TimeToWait {get; private set;}
        public Rigidbody2D Body {get; private set;}
        public BoxCollider2D AttackCollider {get; private set;}
        public BoxCollider2D BodyCollider {get; private set;}
        public CircleCollider2D BodyCircleCollider {get; private set;}
        public Animator animator {get; private set;}
        public AudioSource Source {get; private set;}

        public CharacterLife Life {get; private set;}

        // moving
        public Vector2 MovingDestination {get; private set;}
        public Transform TransformDestination {get; private set;}

        // player visible
        public bool IsPlayerVisible {get; private set;}
        public bool IsTouchingPlayer {get; private set;}

        private void Awake() {
            // LOAD
            Body = GetComponent<Rigidbody2D>();
            BodyCollider = GetComponent<BoxCollider2D>();
            BodyCircleCollider = GetComponent<CircleCollider2D>();
            AttackCollider = transform.FindChild("Attack").GetComponent<BoxCollider2D>();
            Life = GetComponent<CharacterLife>();
            animator = transform.FindChild("Visual").GetComponent<Animator>();
            Source = GetComponent<AudioSource>();
            
            IsPlayerVisible = false;
            // The animator must already be loaded here, because SetState writes the state integer
            // straight away.
            SetState(STATES.IDLE);
        }

        /// <summary>
        /// Routines call this as their last step, so stopping CurrentRutine there stops the routine
        /// that is already finishing.
        /// </summary>
        public void SetState(STATES state) {
            CurrentState = state;
            if (CurrentRutine != null) {
                StopCoroutine(CurrentRutine);
            }
            
            if (CurrentState == STATES.IDLE) { 
                CurrentRutine = StartRutine(RutineIdle());
                animator.SetInteger("state", 0);
            }
            else if (CurrentState == STATES.MOVING) { 
                // The destination is picked once when the state is entered and stays fixed for the
                // whole move.
                MovingDestination = Controller.GetValidPosition();
                CurrentRutine = StartRutine(RutineMoving());
                animator.SetInteger("state", 1);
            }
            else if (CurrentState == STATES.PLAYER_VISIBLE) { 
                CurrentRutine = StartRutine(RutineFollowPlayer());
                animator.SetInteger("state", 1);
            }
            else if (CurrentState == STATES.ATTACKING) { 
                Play(AttackClip);
                CurrentRutine = StartRutine(RutineAttacking());
                animator.SetInteger("state", 3);
            }
            else if (CurrentState == STATES.WAIT_STUN) { 
                Play(HitClip);
                CurrentRutine = StartRutine(RutineWaitStun());
                animator.SetInteger("state", 0);
            }
        }
        /// <summary>
        /// A routine runs at once up to its first yield; one that calls SetState before that has
        /// already stored the next state's routine, which is kept in place of the finished one.
        /// </summary>
        private Coroutine StartRutine(IEnumerator rutine) {
            Coroutine current = CurrentRutine;
            Coroutine started = StartCoroutine(rutine);
            return CurrentRutine == current ? started : CurrentRutine;
        }
        // wait a random idle time before start moving
        public IEnumerator RutineIdle() {
            // With the defaults 0 and 1 the enemy idles for between 0 and 1 second.
            TimeToWait = Random.Range(MinIdle, MaxIdle);
            yield return new WaitForSeconds(TimeToWait);
            SetState(STATES.MOVING);
        }
        // try to get to destination
        public IEnumerator RutineMoving() {
            // The push direction is computed once at the start; force is added only while speed is
            // below MaxVelocity, so the speed can overshoot it by one push.
            Vector2 diff = (MovingDestination - (Vector2)transform.position).normalized;
            float distance = Vector2.Distance(transform.position, MovingDestination);
            while (distance > 0.5f) {
                if (Body.velocity.magnitude < MaxVelocity) {
                    Body.AddForce(diff * Acceleration);
                }
                distance = Vector2.Distance(MovingDestination, transform.position);
                Debug.DrawLine(transform.position, MovingDestination);
                // Force is added once per rendered frame, so the total push depends on the frame
                // rate.
                yield return new WaitForEndOfFrame();
            }
            // Velocity is zeroed so that the idle wait starts from rest.
            Body.velocity = Vector2.zero;
            SetState(STATES.IDLE);
        }
        // try to get to destination in same y position
        public IEnumerator RutineFollowPlayer() {
            // Only the target's x is used, so the chase never leads the enemy up or down, and the
            // target is read again on every frame.
            MovingDestination = new Vector2(TransformDestination.position.x, transform.position.y);
            float distance = Vector2.Distance(transform.position, MovingDestination);
            // two meters apart
            while (distance > 2f) {
                MovingDestination = new Vector2(TransformDestination.position.x, transform.position.y);
                Vector2 diff = (MovingDestination - (Vector2)transform.position).normalized;
                if (Body.velocity.magnitude < MaxVelocity) {
                    Body.AddForce(diff * Acceleration);
                }
                distance = Vector2.Distance(MovingDestination, transform.position);
                Debug.DrawLine(transform.position, MovingDestination, Color.red);

                yield return new WaitForEndOfFrame();
            }
            // Reaching 2 units from the target's x position starts the attack.
            SetState(STATES.ATTACKING);
        }
        // wait to get and attack
        public IEnumerator RutineAttacking() {
            // With AttackWait = 2 the test comes after 2 s and the next decision after 2 more, so
            // each attack cycle takes 4 s.
            yield return new WaitForSeconds(AttackWait);
            // cast a test for player attack
            Collider2D[] colliders = Physics2D.OverlapAreaAll(AttackCollider.bounds.min, AttackCollider.bounds.max, LayerMask.GetMask("Character"));
            if (colliders.Length > 0) {
                foreach(Collider2D collider in colliders) {
                    if (collider.gameObject.tag == "PlayerHittable") {
                        collider.SendMessage("OnHitted", BodyCollider);
                    }
                }

            }
            yield return new WaitForSeconds(AttackWait);


            MovingDestination = new Vector2(TransformDestination.position.x, transform.position.y);
            float distance = Vector2.Distance(transform.position, MovingDestination);
            // Staying within 2 units repeats the attack, and a target further off restarts the
            // chase.
            if (distance > 2f) {
                SetState(STATES.PLAYER_VISIBLE);
            } else {
                SetState(STATES.ATTACKING);
            }
            
        }
        // idle
        public IEnumerator RutineWaitStun() {
            TimeToWait = StunTime;
            yield return new WaitForSeconds(TimeToWait);
            // Vision can change during the stun, so the flag decides where the stun ends.
            if (IsPlayerVisible) {
                SetState(STATES.PLAYER_VISIBLE);
            } else {
                SetState(STATES.IDLE);
            }
        }
        // called by EnemyVision
        public void OnPlayerVisible(Transform position) {
            // The target is stored before SetState, because the chase routine reads it as soon as
            // it starts.
            IsPlayerVisible = true;
            TransformDestination = position;
            SetState(STATES.PLAYER_VISIBLE);
        }
        // called by EnemyVision
        public void OnPlayerNotVisible() {
            IsPlayerVisible = false;
            // Losing sight does not cut a stun short; the stun routine checks IsPlayerVisible when
            // it ends.
            if (CurrentState != STATES.WAIT_STUN) {
                SetState(STATES.IDLE);
            }
        }
        // end
        public void OnPlayerHitEnemy() {
            // The hit is applied first; a lethal hit is left to OnCharacterDeath, so only a hit
            // that does not kill stuns.
            Life.Hit();
            // The score is added even when Life.Hit drops the hit because of invincibility or a
            // finished game.
            Game.Instance.AddScore(200);
            if (Life.Life > 0) {
                SetState(STATES.WAIT_STUN);
            }
        }
        // collision for player attack
        public void OnCollisionEnter2D(Collision2D collision) {
            if (LayerMask.LayerToName(collision.gameObject.layer) == "Character") {
                if (collision.gameObject.tag == "PlayerAttack") {
                    OnPlayerHitEnemy();
                }
            }
        }

        public void Update() {
            // Idle and stun leave flipX false, so the enemy faces right; moving faces its
            // velocity, and chase and attack face the target.
            bool flipX = false;

            if (CurrentState == STATES.MOVING) {

                flipX = Body.velocity.x < 0;
            } else if (CurrentState == STATES.PLAYER_VISIBLE || CurrentState == STATES.ATTACKING) {
                // Chase and attack are entered through OnPlayerVisible, which sets the target
                // first.
                flipX = TransformDestination.position.x < transform.position.x;
            }
            if (flipX) {
                // The attack box sits one unit to the facing side, so the overlap test covers the
                // area in front of the enemy.
                AttackCollider.transform.localPosition = Vector2.left;
            } else {
                AttackCollider.transform.localPosition = Vector2.right;
            }

            foreach(SpriteRenderer renderer in flippable) {
                renderer.flipX = flipX;
            }
        }

        /// <summary>
        /// This runs from CharacterLife's broadcast, and stopping the coroutines freezes the state
        /// machine in its last state.
        /// </summary>
        private void OnCharacterDeath() {
            Play(DeathClip);
            StopAllCoroutines();
            // END
            Stage stage = transform.GetComponentInParent<Stage>();
            stage.EnemyKilled();
            animator.SetTrigger("death");
            // extra
            BodyCollider.enabled = false;
            BodyCircleCollider.enabled = false;
            AttackCollider.enabled = false;
            // With the colliders off and the body kinematic, the dead enemy no longer collides or
            // falls while the death animation plays.
            Body.isKinematic = true;
        }

        /// <summary>
        /// The source holds one clip, so a new sound cuts off the one that is playing.
        /// </summary>
        protected void Play(AudioClip clip) {
            Source.clip = clip;
            Source.Play();
        }
    }
}
