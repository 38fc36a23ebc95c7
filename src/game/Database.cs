/*
 * Turns off its own GameObject as soon as Unity wakes the component.
 */
using UnityEngine;

namespace nope.ld35.game {
    public class Database : MonoBehaviour
    {
        private void Awake()
        {
            // Start and Update won't run until something reactivates the object.
            gameObject.SetActive(false);
        }
    }
}
