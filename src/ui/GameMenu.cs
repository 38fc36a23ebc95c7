/*
 * Declares an empty component with no behaviour of its own.
 */
using UnityEngine;

namespace nope.ld35.ui {
    public class GameMenu : MonoBehaviour {
    }
}
