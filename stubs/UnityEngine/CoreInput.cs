// Stand-in for the Unity engine: Input (state set by EngineHost.Tap and EngineHost.Touch), Touch, Physics.Raycast (hits EngineHost.TapTarget), RaycastHit. Not Unity's code.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Moved, Stationary }

    public struct Touch
    {
        internal Touch(Vector2 delta) { deltaPosition = delta; phase = delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static Vector3 mouse;
        internal static Vector2? finger;   // a finger held down, moving by this delta each frame

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && up[button]; }
        /// <summary>
        /// This gives 0 for every name; Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKeyDown(string name) { return false; }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || finger == null) throw new ArgumentException("Index out of bounds.");
            return new Touch(finger.Value);
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = up[i] = false; held[i] = false; }
        }
        internal static void Reset() { EndFrame(); mouse = Vector3.zero; finger = null; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
    }

    // What is under the finger is EngineHost.TapTarget, when it is active, has an enabled Collider and its layer is in the mask.
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        /// <summary>
        /// The ray and maxDistance are ignored here; Unity hits only colliders along the ray within
        /// that distance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            GameObject go = EngineHost.TapTarget;
            if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) return false;
            var col = go.FindComponent(typeof(Collider)) as Collider;
            if (col == null || !col.enabled) return false;
            Vector3 p = go.transform.position;
            hitInfo = new RaycastHit { collider = col, point = p };
            return true;
        }
    }
}
