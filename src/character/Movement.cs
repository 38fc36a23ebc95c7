/*
 * Turns input into force on a Rigidbody2D, then clamps the resulting velocity and flips the
 * sprites to face the horizontal motion. OnHitted pushes the body away from another collider.
 */
using UnityEngine;

namespace nope.ld35.character
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Movement : MonoBehaviour {
        // SETTINGS
        [Range(-10f, 10f)] public float MinVerticalSpeed = -1;
        [Range(10f, 100f)] public float MaxSpeed = 10f;
        [Range(.1f, 100f)] public float ForceMultiplier = 10;
        public SpriteRenderer[] flippable;

        // INTERNAL
        public Rigidbody2D Body {get; private set;}
        public CharacterLife Life {get; private set;}
        public Collider2D Collider {get; private set;}

        public void Awake() {
            // LOAD
            Body = GetComponent<Rigidbody2D>();
            Collider = GetComponent<Collider2D>();
            Life = transform.GetComponentInParent<CharacterLife>();
        }

        public void Move(float x, float y) {
            // Upward input counts only while vertical velocity is at or below MinVerticalSpeed;
            // with the default of -1, it works only while falling faster than 1 unit per second.
            if (y > 0) {
                if (Body.velocity.y > MinVerticalSpeed) {
                    y = 0;
                }
            }
            Body.AddForce(new Vector2(x * ForceMultiplier, y * ForceMultiplier));

            // Horizontal speed is capped both ways; vertically only upward speed is capped, so
            // falling speed is unlimited.
            Body.velocity = new Vector2(Mathf.Max(-MaxSpeed, Mathf.Min(MaxSpeed, Body.velocity.x)), Mathf.Min(MaxSpeed, Body.velocity.y));
            foreach(SpriteRenderer renderer in flippable) {
                renderer.flipX = Body.velocity.x < 0;
            }
        }

        private void OnHitted(Collider2D collider) {
            // The offset is not normalized, so the push grows with the distance: 0.5 units apart
            // gives a force of 200.
            Vector2 dir = transform.position - collider.transform.position;
            Body.AddForce(dir * 400);
        }
    }
}
