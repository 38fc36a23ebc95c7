/*
 * Chooses by its type whether to fetch a Platform or a Stage from the same object in Awake, and
 * gets a destination for the enemy by asking the Platform for a valid position.
 */
using UnityEngine;

using nope.ld35.scenario;

namespace nope.ld35.character
{
    public class EnemyMovementController : MonoBehaviour {
        public enum TYPES {PLATFORM, SCENARIO};
        public TYPES type;
        public Stage stage {get; private set;}
        public Platform platform {get; private set;}

        private void Awake() {
            if (type == TYPES.PLATFORM) {
                platform = GetComponent<Platform>();
            } else {
                stage = GetComponent<Stage>();
            }
        }

        public Vector2 GetValidPosition() {
            return platform.GetValidPosition();
        }
    }
}
