/*
 * Singleton that switches full-screen menus, found by child name, and keeps at most one of them
 * active through CurrentMenu. Each Show method deactivates the current menu, records the new one
 * and activates it. GameEnd, GameOver and MainMenu reach it through Instance, which Awake sets.
 */
using nope.ld35.character;
using nope.ld35.game;
using UnityEngine;
using UnityEngine.UI;

namespace nope.ld35.ui {
    public class UIController : MonoBehaviour {
        public static UIController Instance {
            get;
            private set;
        }
        public Transform MainMenu {
            get;
            private set;
        }
        public Transform GameMenu {
            get;
            private set;
        }

        public Transform GameOver {
            get;
            private set;
        }

        public Transform GameEnd {
            get;
            private set;
        }
        
        /// <summary>
        /// Hide does not clear this, so after Hide it still points to the last menu shown, and a
        /// second Hide just deactivates that menu again.
        /// </summary>
        public Transform CurrentMenu {
            get;
            protected set;
        }

        /// <summary>
        /// Reads Game.Instance on every access and caches nothing.
        /// </summary>
        public Game game {
            get {
                return Game.Instance;
            }
        }

        void Awake () {
            UIController.Instance = this;
            this.MainMenu = transform.FindChild("Main Menu");
            this.GameMenu = transform.FindChild("Game Menu");
            this.GameOver = transform.FindChild("Game Over");
            this.GameEnd = transform.FindChild("Game End");
        }

        public void ShowMainMenu ()
        {
            this.Show(this.MainMenu);
        }
        public void ShowGameMenu ()
        {
            this.Show(this.GameMenu);
        }
        public void ShowGameOver () {
            this.Show(this.GameOver);
        }
        public void ShowGameEnd () {
            this.Show(this.GameEnd);
        }

        protected void Show (Transform menu)
        {
            this.Hide();
            this.CurrentMenu = menu;
            // A null menu, from a missing child name, throws here after the previous menu has
            // already been hidden.
            this.CurrentMenu.gameObject.SetActive(true);
        }

        public void Hide ()
        {
            if (this.CurrentMenu != null) {
                this.CurrentMenu.gameObject.SetActive(false);
            }
        }
    }
}
