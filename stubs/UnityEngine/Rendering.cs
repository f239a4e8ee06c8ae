// Stand-in for UnityEngine rendering types that draw nothing here and record their state for reading:
// Renderer (Mesh/SkinnedMesh/Sprite), Material, Shader, Mesh, MeshFilter, Light, RenderSettings; Gizmos do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Named values (material properties, animator parameters) kept in a list, so Instantiate copies them.</summary>
    [Serializable]
    internal sealed class PropertyTable
    {
        readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();
        public T Get<T>(string name, T fallback = default)
        {
            foreach (var kv in items) if (kv.Key == name && kv.Value is T v) return v;
            return fallback;
        }
        public void Set(string name, object value)
        {
            int i = items.FindIndex(kv => kv.Key == name);
            if (i >= 0) items[i] = new KeyValuePair<string, object>(name, value);
            else items.Add(new KeyValuePair<string, object>(name, value));
        }
    }

    public partial class Shader : Object
    {
        static readonly List<string> ids = new List<string>();
        public static int PropertyToID(string name)
        {
            int i = ids.IndexOf(name);
            if (i < 0) { ids.Add(name); i = ids.Count - 1; }
            return i;
        }
        internal static string NameOf(int id) => ids[id];
        Shader() { }
    }

    public partial class Material : Object
    {
        PropertyTable props = new PropertyTable();
        public Material(Shader shader) { this.shader = shader; }
        Material() { }
        public Shader shader { get; set; }
        public Texture mainTexture { get => props.Get<Texture>("_MainTex"); set => props.Set("_MainTex", value); }
        public void SetColor(string name, Color value) => props.Set(name, value);
        public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);
    }

    public partial class Renderer : Component
    {
        Material[] shared = new Material[0];
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => verts.Length;
        /// <summary>
        /// Always true in this stub; in Unity a mesh imported without Read/Write enabled reports
        /// false.
        /// </summary>
        public bool isReadable => true;
        public Bounds bounds { get; set; }
    }

    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public static partial class RenderSettings
    {
        static readonly Color defaultAmbient = new Color(0.2f, 0.2f, 0.2f);
        static RenderSettings() { Engine.Resetting += () => ambientLight = defaultAmbient; }
        public static Color ambientLight { get; set; } = defaultAmbient;
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
