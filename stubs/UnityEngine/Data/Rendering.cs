// Stand-in for Unity's Material, Shader, Mesh, MeshFilter, Renderer and MeshRenderer (values only; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        // Any name is found: the stand-in has no shader list to check against.
        public static Shader Find(string name)
        {
            Shader s;
            lock (shaders) if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader; color = source.color; mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale; mainTextureOffset = source.mainTextureOffset;
            floats = new Dictionary<string, float>(source.floats);
        }

        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetVector(string name, Vector4 value) { }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
    }

    public sealed class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } }
    }

    public class Renderer : Component
    {
        Material[] mats;
        int owner;   // instance id of the renderer the materials were copied for; a clone copies them again on first use, as Unity does
        public bool enabled { get; set; } = true;

        public Material[] materials
        {
            get
            {
                if (owner != GetInstanceID())
                {
                    Material[] src = mats ?? new[] { new Material(Shader.Find("Standard")) };
                    mats = new Material[src.Length];
                    for (int i = 0; i < src.Length; i++)
                        if (src[i] != null) mats[i] = new Material(src[i]) { name = src[i].name + " (Instance)" };
                    owner = GetInstanceID();
                }
                return (Material[])mats.Clone();
            }
            set { mats = value; owner = 0; }
        }

        public Material material { get { return materials[0]; } }

        // World box of the mesh's vertices, or of a unit cube when the object has no mesh data.
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Vector3[] v = f != null && f.mesh.vertices.Length > 0 ? f.mesh.vertices : Cube;
                Bounds b = new Bounds(transform.TransformPoint(v[0]), Vector3.zero);
                foreach (Vector3 p in v) b.Encapsulate(transform.TransformPoint(p));
                return b;
            }
        }

        static readonly Vector3[] Cube = {
            new Vector3(-.5f, -.5f, -.5f), new Vector3(.5f, -.5f, -.5f), new Vector3(-.5f, .5f, -.5f), new Vector3(.5f, .5f, -.5f),
            new Vector3(-.5f, -.5f, .5f), new Vector3(.5f, -.5f, .5f), new Vector3(-.5f, .5f, .5f), new Vector3(.5f, .5f, .5f) };
    }

    public sealed class MeshRenderer : Renderer { }
}
