/*
 * Creates a character from a randomly chosen prefab as a child of this object, places it at a
 * random local point inside SpawnPosition, and passes the shared Controller to its Enemy component
 * if it has one. An enemy spawner refuses to spawn once its parent Stage already holds MaxEnemies
 * Enemy components. The Stage is looked up in Start and again in Spawn, so Spawn also works if it
 * is called before Start.
 */
using nope.ld35.character;
using System;
using UnityEngine;

namespace nope.ld35 {
    public class Spawner : MonoBehaviour {
        public GameObject[] characters;

        public EnemyMovementController Controller;
        public bool IsEnemy = true;

        /// <summary>
        /// Only the x and y extents are read, relative to the spawner, and z is always zero. With
        /// the default zero-size bounds every character lands exactly on the spawner.
        /// </summary>
        public Bounds SpawnPosition = new Bounds(Vector3.zero, Vector3.zero);

        public scenario.Stage CurrentStage {
            get;
            private set;
        }

        protected void Start () {
            CurrentStage = GetComponentInParent<scenario.Stage>();
        }

        /// <summary>
        /// An empty array returns null, which makes Spawn return null. The int Random.Range
        /// excludes its maximum, so every index it gives is valid.
        /// </summary>
        protected GameObject GetNextCharacter () {
            if (characters.Length == 0) {
                return null;
            }
            int i = UnityEngine.Random.Range(0, characters.Length);
            return characters[i];
        }

        public GameObject Spawn () {
            if (CurrentStage == null) {
                CurrentStage = GetComponentInParent<scenario.Stage>();
            }

            if (IsEnemy) {
                // Counts every Enemy under the stage, including those from other spawners, so the
                // cap applies to the whole stage.
                Enemy[] enemies = CurrentStage.GetComponentsInChildren<Enemy>();
                if (enemies.Length >= CurrentStage.MaxEnemies) { return null; }
            }

            GameObject prefab = GetNextCharacter();
            if (prefab != null) {
                GameObject character = Instantiate(prefab);
                // The parent is set first so that the local position, rotation and scale below are
                // relative to the spawner.
                character.transform.parent = transform;
                character.transform.localPosition = Vector3.zero;
                character.transform.localRotation = Quaternion.identity;
                character.transform.localScale = Vector3.one;

                float px = UnityEngine.Random.Range(SpawnPosition.min.x, SpawnPosition.max.x);
                float py = UnityEngine.Random.Range(SpawnPosition.min.y, SpawnPosition.max.y);
                character.transform.localPosition = new Vector3(px, py, 0);

                // Only enemy prefabs receive the shared Controller; other characters are left
                // unchanged.
                if (character.GetComponent<Enemy>() != null) {
                    character.GetComponent<Enemy>().Controller = Controller;
                }

                return character;
            }

            return null;
        }
    }
}
