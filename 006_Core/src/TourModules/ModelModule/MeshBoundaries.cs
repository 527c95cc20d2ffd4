using UnityEngine;

namespace Core.TourModules.ModelModule
{
    /// <summary>
    /// The box around the tour's model; the minimap maps it onto its image.
    /// </summary>
    public class MeshBoundaries
    {
        public Bounds Bounds { get; init; }
    }
}
