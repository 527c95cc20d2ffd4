// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic and VertexHelper: a coloured rectangle of UI
// whose OnPopulateMesh fills a VertexHelper with its mesh (nothing is drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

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
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector4 uv0;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value) return;
                // Only the stored colour changes here; Unity's Graphic also marks its vertices
                // dirty so the mesh is rebuilt, which this stub never does.
                m_Color = value;
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        private static Material defaultMaterialShared => defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material(Shader.Find("UI/Default")));

        public virtual Material defaultMaterial => defaultMaterialShared;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (m_Material == value) return;
                // Only the field changes here; Unity's Graphic also marks its material dirty so
                // the new material is picked up for drawing.
                m_Material = value;
            }
        }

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
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
