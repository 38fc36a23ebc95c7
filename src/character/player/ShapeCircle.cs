/*
 * Controls the player's circle shape. On terrain it rolls with full horizontal force; in the air
 * it gets reduced side force and only downward input. The spring pushes along the terrain normal,
 * or switches to the rhomboid shape when no terrain is near. Spikes are either timed with a
 * cooldown or held on for good, following the controller's FixedSpikes setting. InitShape and
 * FinishShape answer the base class's SendMessage calls.
 */
using UnityEngine;
using System.Collections;
using nope.ld35.ui;
using nope.ld35.game;
using UnityStandardAssets._2D;
using UnityStandardAssets.CrossPlatformInput;

namespace nope.ld35.character.player {
    public class ShapeCircle : Shape {
        // SETTINGS
        [Range(0f, 1f)] public float FlyingForceMultiplier = .5f;
        [Range(100f, 1000f)] public float SpringForce = 100;
        [Range(0f, 10f)] public float SpikesCooldown = 5f;
        [Range(0f, 5f)] public float SpikesDuration = 1;


        public Coroutine RutineSpikes {get; private set;}
        public Transform Spikes {get; private set;}
        public Transform Spring {get; private set;}
        public float SpringAngle {get; private set;}

        protected void Awake() {
            // The base Awake loads the animator and movement components that the lines below rely
            // on.
            base.Awake();

            // LOAD
            Spikes = transform.Find("Spikes");
            Spring = transform.FindChild("Visual/Spring");
            SpringAngle = 0;
            // FORCE
            animator.Rebind();

            Type = ShapeController.SHAPES.CIRCLE;
        }

        // set values
        protected void InitShape() {
            animator.Rebind();
            // Fixed spikes also switch the music to the power-up track, and removing them switches
            // it back to the main track.
            if (Controller.FixedSpikes) {
                UseFixedSpikes();
            } else {
                HideFixedSpikes();
            }
        }

        protected void FinishShape() {
            animator.Stop();
            animator.StopPlayback();
            RutineSpikes = null;
            Spikes.gameObject.SetActive(false);
            StopAllCoroutines();
        }

        public void HandleUseSpring() {
            // With no terrain near, the spring button becomes a change to the rhomboid shape.
            if (!IsNearTerrain) {
                Controller.SetShape (ShapeController.SHAPES.RHOMBOID);
                return;
            }

            // USE
            GameUIController.Instance.UseSpring();
            animator.SetTrigger("spring");
            Vector3 normal = NearTerrain.GetNormalToTerrain();    
            Vector3 force = normal * SpringForce;
            
            // A flat floor with normal (0,1) gives 90 degrees, minus 90 gives 0, so the spring
            // stands upright; a wall with normal (1,0) gives -90. FixedUpdate applies the angle.
            SpringAngle = Mathf.Atan2(normal.y, normal.x);
            SpringAngle *= Mathf.Rad2Deg;

            SpringAngle -= 90;

            PlayerMovement.Body.AddForce(force);
        }

        // use spikes if player has the power
        public void UseSpikes() {
            
            // RutineSpikes stays set while the spikes are out and during the cooldown; with the
            // defaults the spikes last 1 s and can be used again after 6 s.
            if (RutineSpikes == null && !Controller.FixedSpikes) {
                GameUIController.Instance.UseSpikes();
                RutineSpikes = StartCoroutine(StartRutineSpikes());
            }
        }

        public void UseFixedSpikes() {
            // The timed routine is stopped so it cannot switch off the fixed spikes later.
            StopAllCoroutines();
            RutineSpikes = null;
            PlayerMovement.Body.AddTorque (100f);
            Spikes.gameObject.SetActive(true);
            MusicManager.Instance.PlayPowerUp();
        }

        public void HideFixedSpikes() {
            StopAllCoroutines();
            RutineSpikes = null;
            Spikes.gameObject.SetActive(false);
            MusicManager.Instance.PlayMain();
        }

        // rutine for spikes
        public IEnumerator StartRutineSpikes() {
            PlayerMovement.Body.AddTorque (100f);
            Spikes.gameObject.SetActive(true);

            yield return new WaitForSeconds(SpikesDuration);
            Spikes.gameObject.SetActive(false);
            yield return new WaitForSeconds(SpikesCooldown);
            RutineSpikes = null;
        }

        // called by user
        public void Update() {
            if (Input.GetButtonUp("Use Spikes")) {
                UseSpikes();
            } else if (!IsOverTerrain && Input.GetButtonUp("Shape Square")) {
                Controller.SetShape(ShapeController.SHAPES.SQUARE);
            } else if (Input.GetButtonUp("Use Spring")) {
                HandleUseSpring();
            }
        }

        // physics
        private void FixedUpdate() {
            float x = CrossPlatformInputManager.GetAxis("Horizontal");
            float y = CrossPlatformInputManager.GetAxis("Vertical");
            if (IsOverTerrain) {
                PlayerMovement.Move (x, 0);
                // Pressing down on a platform ignores its collider and clears the flag, so the
                // circle falls through and gets air control on the next step.
                if (IsOverPlatform && y < 0) {
                    Physics2D.IgnoreCollision (PlayerMovement.Collider, OverPlatform);
                    IsOverTerrain = false;
                }
            } else {
                // Up input is dropped in the air and sideways force is halved by default, so the
                // player can only speed the fall.
                if (y > 0) {
                    y = 0;
                }
                PlayerMovement.Move (x * FlyingForceMultiplier, y);
            }
            animator.SetFloat("speed", Mathf.Abs(x));
            Spring.transform.rotation = Quaternion.AngleAxis(SpringAngle,Vector3.forward);
        }
    }
}
