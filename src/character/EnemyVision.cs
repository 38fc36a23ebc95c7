using UnityEngine;
using nope.ld35.scenario;

namespace nope.ld35.character
{
    /// <summary>
    /// Trigger area on a child of the enemy that reports players entering and leaving.
    /// </summary>
    public class EnemyVision : MonoBehaviour {
        public CircleCollider2D Collider {get; private set;}
        public Enemy enemy {get; private set;}
        private void Awake() {
            Collider = GetComponent<CircleCollider2D>();
            enemy = transform.parent.GetComponent<Enemy>();
        }
        /// <summary>
        /// Any Character-layer collider counts as the player, and its transform becomes the chase
        /// target. A dead enemy's sight reports nothing, so its stopped states stay stopped.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collider) {
            if (LayerMask.LayerToName(collider.gameObject.layer) == "Character" && enemy.Life.Life > 0) {
                enemy.OnPlayerVisible(collider.transform);
            }
        }
        private void OnTriggerExit2D(Collider2D collider) {
            if (LayerMask.LayerToName(collider.gameObject.layer) == "Character" && enemy.Life.Life > 0) {
                enemy.OnPlayerNotVisible();
            }
        }
    }
}
