// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic and VertexHelper: a coloured rectangle of UI
// whose mesh is built by OnPopulateMesh when it is rebuilt (nothing is drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout,
        Layout,
        PostLayout,
        PreRender,
        LatePreRender
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

        public int currentIndexCount => indices.Count;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) =>
            vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.back });

        public void AddVert(UIVertex v) => vertices.Add(v);

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];

        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in indices) stream.Add(vertices[i]);
        }

        /// <summary>Builds a mesh of the vertices and triangles added.</summary>
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            var positions = new Vector3[vertices.Count];
            var uvs = new Vector2[vertices.Count];
            var colors = new Color[vertices.Count];
            for (var i = 0; i < vertices.Count; i++)
            {
                positions[i] = vertices[i].position;
                uvs[i] = vertices[i].uv0;
                colors[i] = vertices[i].color;
            }
            mesh.vertices = positions;
            mesh.uv = uvs;
            mesh.colors = colors;
            mesh.triangles = indices.ToArray();
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;

        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255), normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f) };
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [System.NonSerialized] private bool verticesDirty = true;
        [System.NonSerialized] private bool materialDirty = true;
        [System.NonSerialized] private bool layoutDirty = true;
        [System.NonSerialized] private Mesh builtMesh;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        public Canvas canvas => GetComponentInParent<Canvas>();

        private static Material defaultMaterialShared => defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material(Shader.Find("UI/Default")));

        public virtual Material defaultMaterial => defaultMaterialShared;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering => material;

        public virtual Texture mainTexture => Texture2D.whiteTexture;

        /// <summary>The order in which the canvas draws this graphic (later ones lie on top); -1 when not under a canvas.</summary>
        public int depth
        {
            get
            {
                var c = canvas;
                if (c == null) return -1;
                var graphics = c.rootCanvas.GetComponentsInChildren<Graphic>();
                return System.Array.IndexOf(graphics, this);
            }
        }

        public bool IsVerticesDirty => verticesDirty;

        public bool IsMaterialDirty => materialDirty;

        public bool IsLayoutDirty => layoutDirty;

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty() => layoutDirty = true;

        public virtual void SetVerticesDirty() => verticesDirty = true;

        public virtual void SetMaterialDirty() => materialDirty = true;

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        /// <summary>Builds the mesh (OnPopulateMesh) and clears the dirty marks, as the canvas does before drawing.</summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (verticesDirty)
            {
                var vh = new VertexHelper();
                OnPopulateMesh(vh);
                if (builtMesh == null) builtMesh = new Mesh();
                vh.FillMesh(builtMesh);
                verticesDirty = false;
            }
            materialDirty = false;
            layoutDirty = false;
        }

        /// <summary>The mesh of the last rebuild (stand-in only: what would be drawn).</summary>
        public Mesh LastBuiltMesh => builtMesh;

        /// <summary>Fills the rect with one quad of the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>The rect to draw in; pixel snapping does not change it here.</summary>
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : Rect.zero;

        public Vector2 PixelAdjustPoint(Vector2 point) => point;

        /// <summary>Whether a screen point falls on this graphic, inside any mask above it.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var clip = t.GetComponent<Mask>() as Behaviour ?? t.GetComponent<RectMask2D>();
                if (clip != null && clip.enabled && t is RectTransform rt && !RectTransformUtility.RectangleContainsScreenPoint(rt, sp, eventCamera)) return false;
                if (t.GetComponent<Canvas>() is Canvas c && c.overrideSorting) break;
            }
            return CanvasGroup.Allows(gameObject, true);
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable
        {
            get => m_Maskable;
            set => m_Maskable = value;
        }
    }

    /// <summary>Clips what lies under it to its rect (and hides its own graphic unless showMaskGraphic).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        [SerializeField] private bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic
        {
            get => m_ShowMaskGraphic;
            set => m_ShowMaskGraphic = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }
}
