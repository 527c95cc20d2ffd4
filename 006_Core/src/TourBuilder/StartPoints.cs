using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// The point of that id, looked at along Rotation.
    /// </summary>
    public record SkyboxPoint(int Id, Quaternion Rotation) : IStartPoint;

    /// <summary>
    /// The point of that id, reached in Duration seconds whatever the distance; without a rotation
    /// the view keeps its direction.
    /// </summary>
    public record TimePoint(int Id, Quaternion? Rotation, float Duration) : IStartPoint;

    /// <summary>
    /// The point nearest Position (a place in another tour), looked at along Rotation.
    /// </summary>
    public record StartPointKeepPosition(Vector3 Position, Quaternion Rotation) : IStartPoint;
}
