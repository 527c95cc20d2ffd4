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

        public string[] shaderKeywords => keywords.ToArray();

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

        public bool HasProperty(string name) => HasProperty(Id(name));

        public bool HasProperty(int id) =>
            floats.ContainsKey(id) || ints.ContainsKey(id) || colors.ContainsKey(id) || vectors.ContainsKey(id) || matrices.ContainsKey(id) || textures.ContainsKey(id);

        public void SetFloat(string name, float value) => SetFloat(Id(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => GetFloat(Id(name));
        public float GetFloat(int id) => Get(floats, id, ints.TryGetValue(id, out var i) ? i : 0f);

        public void SetInt(string name, int value) => SetInt(Id(name), value);
        public void SetInt(int id, int value) => ints[id] = value;
        public int GetInt(string name) => GetInt(Id(name));
        public int GetInt(int id) => Get(ints, id, floats.TryGetValue(id, out var f) ? (int)f : 0);

        public void SetColor(string name, Color value) => SetColor(Id(name), value);
        public void SetColor(int id, Color value) => colors[id] = value;
        public Color GetColor(string name) => GetColor(Id(name));
        public Color GetColor(int id) => Get(colors, id, vectors.TryGetValue(id, out var v) ? (Color)v : Color.white);

        public void SetVector(string name, Vector4 value) => SetVector(Id(name), value);
        public void SetVector(int id, Vector4 value) => vectors[id] = value;
        public Vector4 GetVector(string name) => GetVector(Id(name));
        public Vector4 GetVector(int id) => Get(vectors, id, colors.TryGetValue(id, out var c) ? (Vector4)c : Vector4.zero);

        public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Id(name), value);
        public void SetMatrix(int id, Matrix4x4 value) => matrices[id] = value;
        public Matrix4x4 GetMatrix(string name) => GetMatrix(Id(name));
        public Matrix4x4 GetMatrix(int id) => Get(matrices, id, Matrix4x4.identity);

        public void SetTexture(string name, Texture value) => SetTexture(Id(name), value);
        public void SetTexture(int id, Texture value) => textures[id] = value;
        public Texture GetTexture(string name) => GetTexture(Id(name));
        public Texture GetTexture(int id) => Get(textures, id, null);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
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

        public bool isVisible => isEnabled && gameObject.activeInHierarchy;

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set
            {
                shared = new[] { value };
                ownsMaterials = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set
            {
                shared = (Material[])value.Clone();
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

        public Material[] materials
        {
            get
            {
                OwnMaterials();
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        private void OwnMaterials()
        {
            if (ownsMaterials) return;
            shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            ownsMaterials = true;
        }

        /// <summary>The world box of the drawn mesh (a mesh filter's, else a point at the object).</summary>
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                var local = filter.sharedMesh.bounds;
                var world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                var min = local.min;
                var max = local.max;
                for (var i = 0; i < 8; i++)
                {
                    world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                }
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public bool loop { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public float widthMultiplier { get; set; } = 1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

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

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];

        /// <summary>Sets as many positions as both the array and positionCount hold.</summary>
        public void SetPositions(Vector3[] newPositions) => Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));

        public int GetPositions(Vector3[] result)
        {
            var n = Math.Min(result.Length, positions.Length);
            Array.Copy(positions, result, n);
            return n;
        }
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

        public int vertexCount => vertexArray.Length;

        public int[] triangles
        {
            get => (int[])triangleArray.Clone();
            set => triangleArray = (int[])value.Clone();
        }

        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            triangleArray = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            colors = new Color[0];
            bounds = new Bounds();
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();

        public void SetTriangles(int[] inTriangles, int submesh) => triangles = inTriangles;

        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();

        public void SetUVs(int channel, List<Vector2> inUvs) => uv = inUvs.ToArray();

        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();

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
