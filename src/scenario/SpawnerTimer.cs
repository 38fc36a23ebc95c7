/*
 * Triggers the sibling Spawner after a random delay between MinTime and MaxTime seconds, starting
 * a new timer after each spawn. The chain stops for good if Game.Instance.IsEnded is true when a
 * delay runs out.
 */
using nope.ld35.game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace nope.ld35.scenario {
    [RequireComponent(typeof(Spawner))]
    public class SpawnerTimer : MonoBehaviour {
        public float MinTime = 5f;
        public float MaxTime = 30f;

        public Spawner spawner {
            get;
            private set;
        }

        public float NextTime {
            get;
            private set;
        }

        void Awake () {
            spawner = GetComponent<Spawner>();
        }

        void Start () {
            StartTimer();
        }

        protected void StartTimer ()
        {
            NextTime = UnityEngine.Random.Range(MinTime, MaxTime);
            StartCoroutine(Timer());
        }

        protected IEnumerator Timer () {
            yield return new WaitForSeconds(NextTime);
            // The check runs after the wait, so a timer that was already waiting when the game
            // ended stops without spawning.
            if (!Game.Instance.IsEnded) {
                spawner.Spawn();
                StartTimer();
            }
        }
    }
}
