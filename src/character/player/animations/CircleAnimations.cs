/*
 * Each frame, passes the speed of the nearest Rigidbody2D on this object or above it to this
 * object's Animator, as its velocity magnitude.
 */
using UnityEngine;

namespace nope.ld35.character.player.animations {
    public class CircleAnimations : MonoBehaviour {
        
        public Animator animator {get; private set;}
        public Rigidbody2D Body {get; private set;}

        private void Awake() {
            animator = GetComponent<Animator>();
            Body = transform.GetComponentInParent<Rigidbody2D>();
        }

        private void Update() {
            animator.SetFloat("speed", Body.velocity.magnitude);
        }
    }
}
