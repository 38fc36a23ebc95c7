/*
 * Runs the game-over screen. Each time it is enabled it shows a random uppercase title and blocks
 * restarting until an animation event calls AnimationEnableRestart. After that, any key fires the
 * animator's hide trigger. The AnimationDisable event then resets the score, hides the menu and
 * starts the scenario again.
 */
using nope.ld35.game;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace nope.ld35.ui {
    public class GameOver : MonoBehaviour {
        public string[] Texts;
        /// <summary>
        /// Used only when Texts is empty.
        /// </summary>
        private string defaultText = "You died like a rat";

        public Animator animator {
            get;
            private set;
        }

        public Text Title {
            get;
            private set;
        }

        public bool IsHidding {
            get;
            private set;
        }

        public bool CanRestart {
            get;
            private set;
        }

        void Awake () {
            // Awake runs before the first OnEnable, so Title is already set when Init writes to
            // it.
            this.animator = GetComponent<Animator>();
            this.Title = transform.FindChild("Text").GetComponent<Text>();
        }

        void OnEnable () {
            Init();
        }

        private string GetRandomString () {
            string str = defaultText;
            if (Texts.Length > 0) {
                str = Texts[UnityEngine.Random.Range(0, Texts.Length)];
            }
            return str.ToUpper();
        }

        private void Init ()
        {
            this.CanRestart = false;
            this.IsHidding = false;

            this.Title.text = GetRandomString();
        }

        public void AnimationEnableRestart ()
        {
            this.CanRestart = true;
        }

        public void AnimationDisable ()
        {
            Game.Instance.ResetScore();
            UIController.Instance.Hide();
            Game.Instance.StartScenario();
        }

        void Update () {
            // Input.anyKey is true on every frame a key is held, so the trigger can be set on
            // several frames in a row.
            if (CanRestart && !IsHidding && Input.anyKey) {
                animator.SetTrigger("hide");
            }
        }
    }
}
