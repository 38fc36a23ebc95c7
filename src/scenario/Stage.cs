/*
 * Sets up one level. Awake finds named children for the terrain, the spawners and the
 * next-scenario object. Initialize then prepares the HUD and music, generates random platforms and
 * spawns the player. EnemyKilled counts arena progress down and activates the next-scenario object
 * when it reaches zero. Initialize depends on the collider, the platform parent and the player
 * spawner that Awake finds, so it must run after Awake.
 */
using nope.ld35.character;
using nope.ld35.game;
using nope.ld35.ui;
using System;
using UnityEngine;

namespace nope.ld35.scenario {
    public class Stage : MonoBehaviour {
        public string Title;
        public GameObject PlatformPrefab;
        public GameObject[] PlatformPrefabs;

        public bool IsArena = true;

        /// <summary>
        /// MaxEnemies caps how many Enemy components a Spawner allows under this stage at one time,
        /// while TotalEnemies is the number of kills that completes the arena.
        /// </summary>
        [Range(1, 100)]
        public int MaxEnemies = 15;

        public int TotalEnemies = 10;
        /// <summary>
        /// Initialize overwrites this with TotalEnemies, so the inspector value only matters before
        /// that call.
        /// </summary>
        public int RemainingEnemies = 100;

        [Range(0, 10)]
        public int MinPlatforms = 2;
        [Range(1, 20)]
        public int MaxPlatforms = 4;

        public Transform Background {
            get;
            private set;
        }

        public Transform Foreground {
            get;
            private set;
        }

        public Transform Platforms {
            get;
            private set;
        }

        public Transform Collision {
            get;
            private set;
        }

        public NextScenario nextScenario {
            get;
            private set;
        }

        public PolygonCollider2D Collider {
            get;
            private set;
        }

        public Spawner PlayerSpawner {
            get;
            private set;
        }

        public Spawner[] EnemySpawners {
            get;
            private set;
        }

        void Awake () {
            Background = transform.FindChild("Background");
            Foreground = transform.FindChild("Foreground");
            Platforms = transform.FindChild("Terrain/Platforms");
            Collision = transform.FindChild("Terrain/Collision");
            Collider = Collision.GetComponent<PolygonCollider2D>();
            // Each path must exist, or the GetComponent call on the missing child throws.
            // nextScenario can still be null if the child exists but has no NextScenario
            // component.
            nextScenario = transform.FindChild("Next Scenario").GetComponent<NextScenario>();

            PlayerSpawner = transform.FindChild("Spawners/Player").GetComponent<Spawner>();
            // Collects every Spawner under the Enemies child, including one on that child itself.
            EnemySpawners = transform.FindChild("Spawners/Enemies").GetComponentsInChildren<Spawner>();
        }

        public void Initialize ()
        {
            if (IsArena) {
                GameUIController.Instance.ShowEnemiesLeft();
                GameUIController.Instance.SetEnemiesLeft(TotalEnemies);
            }
            else {
                GameUIController.Instance.HideEnemiesLeft();
            }
            RemainingEnemies = TotalEnemies;
            MusicManager.Instance.PlayMain();
            // The int Random.Range excludes its maximum. With the defaults 2 and 4 this gives 2 or
            // 3 platforms, never 4; equal bounds give exactly MinPlatforms.
            int platformCount = UnityEngine.Random.Range(MinPlatforms, MaxPlatforms);
            for (int i = 0; i < platformCount; i++) {
                GameObject platform = GeneratePlatform();
                platform.name = "Platform - " + i;
            }
            PlayerSpawner.Spawn();
            GameUIController.Instance.Show();
            GameUIController.Instance.NotificateImportant(Title.ToUpper());
        }

        protected GameObject GeneratePlatform ()
        {
            // Each platform is picked uniformly from PlatformPrefabs and must carry a Platform
            // component. It is given identity local values under Platforms and then shaped from
            // the world-space bounds of the collision polygon.
            GameObject prefab = PlatformPrefabs[UnityEngine.Random.Range(0, PlatformPrefabs.Length)];
            GameObject instance = Instantiate(prefab);
            instance.transform.parent = Platforms.transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            Platform plat = instance.GetComponent<Platform>();

            plat.Generate(Collider.bounds);

            return instance;
        }

        public void EnemyKilled () {
            // There is no floor on the count, but SetEnemiesLeft shows negatives as 0. The
            // completion branch runs only on the kill that hits exactly zero. For example, with
            // TotalEnemies 10 the tenth kill announces completion, and an eleventh sets -1, shows
            // 0 and does not announce again.
            RemainingEnemies--;
            GameUIController.Instance.SetEnemiesLeft(RemainingEnemies);
            if (RemainingEnemies == 0) {
                GameUIController.Instance.NotificateImportant("YOU HAVE PROVED YOUR STRENGTH, GO TO THE NEXT ARENA");
                if (nextScenario != null) {
                    nextScenario.gameObject.SetActive(true);
                }
            }
        }
    }
}
