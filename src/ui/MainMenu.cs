/*
 * While active, any key hides the current menu and starts the game.
 */
using nope.ld35.game;
using UnityEngine;

namespace nope.ld35.ui {
    public class MainMenu : MonoBehaviour {
        void Update () {
            if (Input.anyKey) {
                UIController.Instance.Hide();
                Game.Instance.StartGame();
            }
        }
    }
}
