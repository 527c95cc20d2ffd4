using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// A point of a running tour, with its id and floor from the meta and its place in Unity's
    /// space; Rotation turns its panorama.
    /// </summary>
    public class TourPoint
    {
        public int Id { get; init; }
        public int Floor { get; init; }
        public string Title { get; init; }
        public Vector3 Position { get; init; }
        public Quaternion Rotation { get; init; }
    }
}
