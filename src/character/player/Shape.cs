/*
 * Base component for each player shape, loading the movement, life, controller and terrain-sensing
 * parts it shares with its subclasses. Show and Hide switch a shape on and off. They use
 * SendMessage to reach InitShape and FinishShape by name, so a subclass's own versions run, and
 * the empty base versions keep a receiver present. Collisions keep IsOverTerrain and the platform
 * underneath up to date, and each change is announced through SendMessage.
 */
using UnityEngine;
using nope.ld35.ui;
using UnityStandardAssets._2D;


namespace nope.ld35.character.player {
    public class Shape : MonoBehaviour {
        // API SETTERS
        public ShapeNearTerrain NearTerrain {get; private set;}
        public ShapeController Controller {get; private set;}
        public Movement PlayerMovement {get; protected set;}
        public CharacterLife PlayerLife {get; private set;}
        public Animator animator {get; protected set;}
        public ShapeController.SHAPES Type {get; protected set;}
        public bool IsNearTerrain {get {return NearTerrain.IsNearTerrain;}}
        public bool IsOverTerrain {get; protected set;}
        public Collider2D OverPlatform {get; private set;}
        public bool IsOverPlatform {get {return OverPlatform != null;}}

        public void Awake() {
            // LOAD
            animator = transform.FindChild("Visual").GetComponent<Animator>();
            PlayerMovement = GetComponent<Movement>();
            PlayerLife = GetComponentInParent<CharacterLife>();
            Controller = transform.GetComponentInParent<ShapeController>();
            NearTerrain = transform.Find("Near Terrain").GetComponent<ShapeNearTerrain>();
        }

        public void Hide() {
            SendMessage("FinishShape");
            gameObject.SetActive(false);
        }

        public void Show(Shape lastShape = null) {
            gameObject.SetActive(true);
            if (lastShape != null) {
                // Copying position and velocity from the previous shape keeps the player's place
                // and momentum across a shape change.
                transform.localPosition = lastShape.transform.localPosition;
                if (PlayerMovement != null) {
                    PlayerMovement.Body.velocity = lastShape.PlayerMovement.Body.velocity;
                }
            }
            // The camera follows whichever shape was shown last.
            nope.ld35.game.Game.Instance.GameCamera.GetComponent<Camera2DFollow>().target = this.transform;
            SendMessage("InitShape");
        }

        // base finish
        protected void FinishShape() {
        }

        // base shape
        protected void InitShape() {
        }

        private void OnCollisionEnter2D(Collision2D collision) {
            string layer = LayerMask.LayerToName(collision.gameObject.layer);
            if (layer == "Terrain" || layer == "Platform") {
                // Toggling the old platform's object off and on clears any collision ignore set on
                // it, such as the one ShapeCircle uses to drop through, so it can be landed on
                // again.
                if (OverPlatform != null && OverPlatform != collision.collider) {
                    OverPlatform.gameObject.SetActive(false);
                    OverPlatform.gameObject.SetActive(true);
                    OverPlatform = null;
                }
                IsOverTerrain = true;
                if (layer == "Platform") {
                    // Only platforms are remembered, so standing on Terrain leaves OverPlatform
                    // null and IsOverPlatform false.
                    OverPlatform = collision.collider;
                }
                SendMessage("OnCollisionWithTerrain");

            }
        }

        private void OnCollisionExit2D(Collision2D collision) {
            string layer = LayerMask.LayerToName(collision.gameObject.layer);
            if (layer == "Terrain" || layer == "Platform") {
                // The flag holds while the shape still touches another terrain or platform collider.
                IsOverTerrain = PlayerMovement.Collider.IsTouchingLayers(LayerMask.GetMask("Terrain", "Platform"));
                SendMessage("OnSeparatedFromTerrain");
            }
        }

        protected void OnCollisionWithTerrain() {}
        protected void OnSeparatedFromTerrain() {}


        /// <summary>
        /// The life is lost through the CharacterLife shared by all shapes, so every shape draws on
        /// one count.
        /// </summary>
        protected void OnHitted() {
            PlayerLife.Hit();
            animator.SetTrigger("hit");
        }
    }
}
