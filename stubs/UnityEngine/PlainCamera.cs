// Stand-in for the Unity engine: Camera and Light (they keep their values; conversions are plain projection arithmetic). Not Unity's code.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var root in EngineHost.Roots)
                    foreach (var c in root.GetComponentsInChildren<Camera>())
                        if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Always the screen ratio, here 1280/720, and read-only, unlike Unity's Camera.aspect,
        /// which can be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        // Half extents of the view at a distance z in front of the camera.
        Vector2 HalfSize(float z)
        {
            float h = orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        Vector3 FromViewport(Vector3 v)
        {
            Vector2 half = HalfSize(v.z);
            var local = new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z);
            return transform.position + transform.rotation * local;
        }

        Vector3 ToViewport(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            Vector2 half = HalfSize(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f, (local.y / half.y + 1f) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v) => FromViewport(v);
        public Vector3 WorldToViewportPoint(Vector3 p) => ToViewport(p);
        public Vector3 ScreenToWorldPoint(Vector3 s) => FromViewport(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = ToViewport(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.rotation * Vector3.forward : near - transform.position);
        }
    }

    public enum LightType { Directional, Point }
    public enum LightShadows { None, Soft }
    public enum LightRenderMode { ForceVertex }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public LightRenderMode renderMode;
        public LightShadows shadows;
        public int cullingMask = -1;
    }
}
