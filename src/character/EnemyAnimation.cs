/*
 * Destroys the parent game object of this transform, along with all its children.
 */
using UnityEngine;

namespace nope.ld35.character {
    public class EnemyAnimation : MonoBehaviour {
        public void AnimationDestroy() {
            Destroy(transform.parent.gameObject);
        }
    }
}
