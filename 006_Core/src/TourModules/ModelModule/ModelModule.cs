using System.Collections.Generic;
using System.Linq;
using Core.TourBuilder;
using UnityEngine;

namespace Core.TourModules.ModelModule
{
    /// <summary>
    /// The tour's geometry: its model, which clicks hit, and the box around it. Without a model
    /// the box is the one around the points, a metre wider each way.
    /// </summary>
    public class ModelModule : ITourModule
    {
        public ModelModule(Mesh model, IEnumerable<TourPoint> points, ITourEnvironment environment)
        {
            var bounds = new Bounds(points.First().Position, Vector3.zero);
            Renderer[] renderers = { };
            if (model != null)
            {
                var go = environment.Create("Model");
                go.AddComponent<MeshFilter>().sharedMesh = model;
                go.AddComponent<MeshCollider>().sharedMesh = model;
                renderers = new Renderer[] { go.AddComponent<MeshRenderer>() };
                bounds = model.bounds;
            }
            else
            {
                foreach (var point in points) bounds.Encapsulate(point.Position);
                bounds.Expand(2);
            }
            MeshBoundaries = new MeshBoundaries { Bounds = bounds };
            MaterialController = new MaterialController(renderers);
        }

        public MeshBoundaries MeshBoundaries { get; }

        public MaterialController MaterialController { get; }

        public void Bind(ITourComposition composition)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Shows and hides the model.
    /// </summary>
    public class MaterialController
    {
        private readonly Renderer[] renderers;

        public MaterialController(Renderer[] renderers) => this.renderers = renderers;

        public void EnableRenderers() => Enable(true);

        public void DisableRenderers() => Enable(false);

        private void Enable(bool value)
        {
            foreach (var renderer in renderers) renderer.enabled = value;
        }
    }
}
