/*
 * On the end screen, R restarts the game and hides the current menu, and Q quits.
 */
using nope.ld35.game;
using UnityEngine;

namespace nope.ld35.ui {
    public class GameEnd : MonoBehaviour {
        void Update () {
            if (Input.GetKeyUp("r")) {
                Game.Instance.StartGame();
                UIController.Instance.Hide();
            } else if (Input.GetKeyUp("q")) {
                Game.Instance.Quit();
            }
        }
    }
}
