/*
 * Declares a component with no fields or methods of its own.
 */
using UnityEngine;

namespace nope.ld35.character.player {
    public class Ghost : MonoBehaviour {
    }
}
