/*
 * Turns the player's life messages into sound, UI and visual effects. A hit moves the particles to
 * the active shape and plays the hit animation, while death hides the shapes and moves the death
 * object to where the shape was. The camera then follows that object. The remaining methods light
 * the end particles on three shapes, forward the game-over call to the UI, and add a life and
 * refresh the counter.
 */
using UnityEngine;

using nope.ld35.ui;
using nope.ld35.game;

namespace nope.ld35.character.player
{
    [RequireComponent(typeof(Animator))]
    public class PlayerAnimations : MonoBehaviour {
        
        public AudioClip HitClip;
        public AudioClip DeathClip;

        public Animator animator {get; private set;}
        public ShapeController shapeController {get; private set;}
        public Transform HitParticles {get; private set;}
        public Transform Death {get; private set;}
        public Transform Shapes {get; private set;}
        public CharacterLife Life {get; private set;}
        public AudioSource Source {get; private set;}

        private void Awake() {
            // LOAD
            animator = GetComponent<Animator>();
            shapeController = GetComponent<ShapeController>();
            Source = GetComponent<AudioSource>();

            HitParticles = transform.FindChild("HitParticles");
            Life = GetComponent<CharacterLife>();
            Death = transform.FindChild("Death");
            Shapes = transform.FindChild("Shapes");

            // Life is assigned in CharacterLife's Awake, so the count shown here depends on that
            // Awake having run first.
            GameUIController.Instance.SetLifes(Life.Life);
        }

        private void OnCharacterHit() {
            
            Play(HitClip);
            // The broadcast comes after the decrement, so the counter already shows the reduced
            // life.
            GameUIController.Instance.SetLifes(Life.Life);

            HitParticles.transform.position = shapeController.CurrentShape.transform.position;
            animator.SetTrigger("hit");
        }
        private void OnCharacterDeath() {
            Play(DeathClip);
            GameUIController.Instance.Hide();

            // The death object takes the shape's place before the shapes are hidden, so the camera
            // picks up where the player was.
            Death.transform.position = shapeController.CurrentShape.transform.position;
            HitParticles.transform.position = shapeController.CurrentShape.transform.position;
            Shapes.gameObject.SetActive(false);
            Game.Instance.SetTargetCamera(Death);
            animator.SetTrigger("death");

        }

        public void ShowEnd() {
            // Each of these child paths must exist, or FindChild returns null and this call fails.
            transform.FindChild("Shapes/Circle/EndParticles").gameObject.SetActive(true);
            transform.FindChild("Shapes/Square/EndParticles").gameObject.SetActive(true);
            transform.FindChild("Shapes/Rhomboid/EndParticles").gameObject.SetActive(true);
        }

        public void AnimationShowGameOver() {
            UIController.Instance.ShowGameOver();
        }
        public void OnHealthUp() {
            Life.Health();
                        GameUIController.Instance.SetLifes(Life.Life);
        }

        protected void Play(AudioClip clip) {
            Source.clip = clip;
            Source.Play();
        }
    }
}
