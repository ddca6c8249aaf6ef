// Stand-in for the Unity engine: renderers, materials, textures, meshes, colliders, Rigidbody (they keep values, draw nothing). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) && v is T t ? t : fallback;

        public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST", new Vector2(1, 1)); set => props["_MainTex_ST"] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_Offset"] = value; }
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        /// <summary>
        /// Gives the shared material itself, unlike Unity, where renderer.material makes a
        /// per-renderer copy on first access.
        /// </summary>
        public Material material => sharedMaterial;
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gives the shared mesh itself (a new empty one if none is set), unlike Unity, which
        /// copies a shared mesh when mesh is read.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }
}
