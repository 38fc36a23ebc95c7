// A stand-in for the Unity standard assets that src/ uses, not the assets: a camera that follows
// its target and axes that the host holds.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets._2D
{
    public class Camera2DFollow : MonoBehaviour
    {
        public Transform target;

        private void Update()
        {
            if (target != null) transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// Holds an axis at a value until it is set again; a host's entry.
        /// </summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void Clear() { axes.Clear(); }

        public static float GetAxis(string name) { return axes.TryGetValue(name, out float value) ? value : 0f; }
    }
}
