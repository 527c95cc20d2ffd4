// Stand-in for UnityEngine.Shader, Material, Renderer, MeshRenderer, LineRenderer, Mesh and
// MeshFilter: what is set for drawing is kept as state (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        private Shader()
        {
        }

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                // An unknown name creates a new shader here, so a non-null name never gives null;
                // Unity's Shader.Find returns null when no such shader exists.
                if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }

        /// <summary>A stable id per property name for this run.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        /// <summary>
        /// This is fixed at 2000 for every shader, while Unity reads the queue from each shader's
        /// Queue tag.
        /// </summary>
        public int renderQueue => 2000;
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private readonly HashSet<string> keywords = new HashSet<string>();
        private int queue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        /// <summary>A copy of another material: its shader and all its values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
            queue = source.queue;
        }

        public Shader shader { get; set; }

        public int renderQueue
        {
            get => queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000;
            set => queue = value;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void CopyPropertiesFromMaterial(Material m)
        {
            Copy(m.floats, floats);
            Copy(m.ints, ints);
            Copy(m.colors, colors);
            Copy(m.vectors, vectors);
            Copy(m.matrices, matrices);
            Copy(m.textures, textures);
            keywords.Clear();
            keywords.UnionWith(m.keywords);
        }

        private static void Copy<T>(Dictionary<int, T> from, Dictionary<int, T> to)
        {
            to.Clear();
            foreach (var pair in from) to[pair.Key] = pair.Value;
        }

        private static int Id(string name) => Shader.PropertyToID(name);

        private static T Get<T>(Dictionary<int, T> d, int id, T fallback) => d.TryGetValue(id, out var v) ? v : fallback;

        public void SetFloat(string name, float value) => SetFloat(Id(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;

        public void SetInt(string name, int value) => SetInt(Id(name), value);
        public void SetInt(int id, int value) => ints[id] = value;

        public void SetColor(string name, Color value) => SetColor(Id(name), value);
        public void SetColor(int id, Color value) => colors[id] = value;
        public Color GetColor(string name) => GetColor(Id(name));
        public Color GetColor(int id) => Get(colors, id, vectors.TryGetValue(id, out var v) ? (Color)v : Color.white);

        public void SetVector(string name, Vector4 value) => SetVector(Id(name), value);
        public void SetVector(int id, Vector4 value) => vectors[id] = value;

        public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Id(name), value);
        public void SetMatrix(int id, Matrix4x4 value) => matrices[id] = value;

        public void SetTexture(string name, Texture value) => SetTexture(Id(name), value);
        public void SetTexture(int id, Texture value) => textures[id] = value;
        public Texture GetTexture(string name) => GetTexture(Id(name));
        public Texture GetTexture(int id) => Get(textures, id, null);
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        [NonSerialized] private bool ownsMaterials;
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set
            {
                shared = new[] { value };
                ownsMaterials = false;
            }
        }

        /// <summary>This renderer's own material: the first read copies the shared one, as in Unity.</summary>
        public Material material
        {
            get
            {
                OwnMaterials();
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        private void OwnMaterials()
        {
            if (ownsMaterials) return;
            shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            ownsMaterials = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public bool loop { get; set; }
        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get => positions.Length;
            set
            {
                var p = positions;
                Array.Resize(ref p, Math.Max(0, value));
                positions = p;
            }
        }

        /// <summary>Sets as many positions as both the array and positionCount hold.</summary>
        public void SetPositions(Vector3[] newPositions) => Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
    }

    public sealed class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private int[] triangleArray = new int[0];

        public Vector3[] vertices
        {
            get => (Vector3[])vertexArray.Clone();
            set
            {
                vertexArray = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get => (int[])triangleArray.Clone();
            // Indices are stored unchecked, whereas Unity rejects a triangle array that refers to
            // vertices out of range; here such an index fails later, in RecalculateNormals or a
            // mesh ray cast.
            set => triangleArray = (int[])value.Clone();
        }

        /// <summary>
        /// The normals array is handed out and stored as is, unlike vertices and triangles here and
        /// unlike Unity, which returns and stores copies.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(vertexArray[0], Vector3.zero);
            foreach (var v in vertexArray) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Per-vertex normals: the normalized sum of the normals of the triangles around each vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[vertexArray.Length];
            for (var i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                var face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (var i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        internal Vector3[] VertexArray => vertexArray;

        internal int[] TriangleArray => triangleArray;
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized] private Mesh ownMesh;

        public Mesh sharedMesh { get; set; }

        /// <summary>This filter's own mesh: the first read copies the shared one (or makes one), as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (ownMesh == null || ownMesh != sharedMesh)
                {
                    ownMesh = sharedMesh == null ? new Mesh() : Object.Instantiate(sharedMesh);
                    sharedMesh = ownMesh;
                }
                return ownMesh;
            }
            set
            {
                sharedMesh = value;
                ownMesh = value;
            }
        }
    }
}
