/*
 * Handles collisions from Character-layer objects. When IsInvincible is set, touching the player
 * pushes it back; otherwise a PlayerAttack collider costs this enemy a life and adds 500 to the
 * score, and a PlayerHittable collider is pushed back. When its CharacterLife broadcasts death, it
 * plays the death sound, tells the parent Stage and starts the death animation.
 */
using UnityEngine;

using nope.ld35.scenario;
using nope.ld35.game;

namespace nope.ld35.character
{
    [RequireComponent(typeof(CharacterLife))]
    public class EnemySpike : MonoBehaviour {
        // SETTINGS
        public AudioClip HitClip;
        public AudioClip DeathClip;
        public bool IsInvincible = false;

        // interanls
        public CharacterLife Life {get; private set;}
        public Rigidbody2D Body {get; private set;}
        public Collider2D Collider {get; private set;}
        public Animator animator {get; private set;}
        public AudioSource Source {get; private set;}

        private void Awake() {
            // LOAD
            Life = GetComponent<CharacterLife>();
            Body = GetComponent<Rigidbody2D>();
            Collider = GetComponent<Collider2D>();
            Source = GetComponent<AudioSource>();
            // A child named Visual with an Animator must exist.
            animator = transform.FindChild("Visual").GetComponent<Animator>();
        }

        public void OnCollisionEnter2D(Collision2D collision) {
            if (LayerMask.LayerToName(collision.gameObject.layer) == "Character") {
                // collided with player
                if (IsInvincible) {

                    animator.SetTrigger("player_hit");
                    if (collision.gameObject.tag == "PlayerAttack") {
                        // An attack collider is on the shape (the square) or on its child (the
                        // circle's spikes), so the message goes to the shape, which handles it.
                        collision.transform.GetComponentInParent<Movement>().SendMessage("OnHitted", GetComponent<Collider2D>());
                    } else {
                        // In invincible mode every non-attack collider on the Character layer gets
                        // the push, whatever its tag.
                        collision.gameObject.SendMessage("OnHitted", GetComponent<Collider2D>());
                    }

                } else {
                    if (collision.gameObject.tag == "PlayerAttack") {
                        Play(HitClip);
                        // Life.Hit may drop this hit during the invincibility window, but the
                        // sound and the score still happen.
                        Life.Hit();
                        Game.Instance.AddScore(500);
                    } else if (collision.gameObject.tag == "PlayerHittable") {
                        animator.SetTrigger("player_hit");
                        collision.gameObject.SendMessage("OnHitted", GetComponent<Collider2D>());
                    }
                }
            }
        }
        private void OnCharacterDeath() {
            Play(DeathClip);
            // END
            Stage stage = transform.GetComponentInParent<Stage>();
            stage.EnemyKilled();
            animator.SetTrigger("death");

            // extra
            Collider.enabled = false;

        }

        protected void Play(AudioClip clip) {
            Source.clip = clip;
            Source.Play();
        }
    }
}
