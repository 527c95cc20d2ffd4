using System.Linq;
using UnityEngine;

namespace UiKit.Overlay.Mesh
{
    /// <summary>
    /// The filled, clickable surface of an overlay: a mesh of its points, seen and hit from both
    /// sides, in its fill colour, or its hover colour while the mouse or the VR pointer is on it.
    /// </summary>
    public class PointMesh : MonoBehaviour
    {
        [SerializeField] private MeshFilter meshFilter;
        [SerializeField] private MeshRenderer meshRenderer;
        [SerializeField] private MeshCollider meshCollider;

        private Color fill;
        private Color fillHover;
        private bool changeClick = true;
        private bool activeTV;
        private bool activeVR;

        /// <summary>Clickable overlays are on the layer that clicks look for; others let clicks through.</summary>
        public void SetLayer(bool clickable) =>
            gameObject.layer = LayerMask.NameToLayer(clickable ? "tourinteractable" : "tourignorecollider");

        /// <summary>The hover colour is dropped: the overlay does not look clickable.</summary>
        public void RemoveChangeClick() => changeClick = false;

        /// <summary>A fan of triangles from the first point (an outline around it).</summary>
        public void CreateMesh(Vector3[] points, Color fill, Color fillHover) =>
            CreateMesh(points, fill, fillHover, Enumerable.Range(1, Mathf.Max(points.Length - 2, 0)).SelectMany(i => new[] { 0, i, i + 1 }).ToArray());

        /// <summary>A line's surface: the fan of its points, not drawn.</summary>
        public void CreateMesh(Vector3[] coords) => CreateMesh(coords, Color.clear, Color.clear);

        public void CreateMesh(Vector3[] coords, Color fill, Color fillHover, int[] faces)
        {
            (this.fill, this.fillHover) = (fill, fillHover);
            var mesh = new UnityEngine.Mesh { vertices = coords, triangles = faces.Concat(faces.Reverse()).ToArray() };
            mesh.RecalculateBounds();
            meshFilter.mesh = mesh;
            meshCollider.sharedMesh = mesh;
            Paint();
        }

        public void SetActiveColorTV(bool active)
        {
            activeTV = active;
            Paint();
        }

        public void SetActiveColorVR(bool active)
        {
            activeVR = active;
            Paint();
        }

        private void Paint() => meshRenderer.material.color = changeClick && (activeTV || activeVR) ? fillHover : fill;
    }
}
