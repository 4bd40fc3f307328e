// Stand-in for Unity (UnityEngine, UnityEngine.UI): renderers, materials, meshes, texts, the
// Animator and Gizmos. Nothing is drawn: they hold state, and Gizmos records what is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

        public Vector2 mainTextureOffset
        {
            get { Vector2 v; return offsets.TryGetValue("_MainTex", out v) ? v : new Vector2(0, 0); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { Vector2 v; return scales.TryGetValue("_MainTex", out v) ? v : new Vector2(1, 1); }
            set { SetTextureScale("_MainTex", value); }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] own = { new Material() };

        /// <summary>The renderer's own material instance.</summary>
        public Material material { get { return own[0]; } set { own[0] = value; } }
        public Material[] materials { get { return (Material[])own.Clone(); } set { own = (Material[])value.Clone(); } }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] vertexList = new Vector3[0];
        Vector3[] normalList = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])vertexList.Clone(); } set { vertexList = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])normalList.Clone(); } }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public bool richText;
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        /// <summary>
        /// Any parameter name is stored here, and GetBool returns false for a name that was never
        /// set. Unity logs a warning for a parameter its controller does not define and ignores it.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    /// <summary>Records what OnDrawGizmos draws in the frame, for the host to read.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3 from, Vector3 to)>();
        public static readonly List<(Vector3 center, float radius)> wireSpheres = new List<(Vector3 center, float radius)>();

        internal static void Clear()
        {
            lines.Clear();
            wireSpheres.Clear();
        }

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to)); }
        public static void DrawWireSphere(Vector3 center, float radius) { wireSpheres.Add((center, radius)); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }
}
