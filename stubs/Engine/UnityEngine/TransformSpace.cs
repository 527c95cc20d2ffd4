// Stand-in for UnityEngine.Transform, its spatial part: local pose (position, rotation, scale) and
// the world pose through the parent chain, with Unity's left-handed, Y-up, degrees conventions.
namespace UnityEngine
{
    /// <summary>
    /// Keeps only each transform's local pose and works out every world value on read by walking up
    /// the parent chain, so a change to a parent shows at once in all its children. Re-parenting
    /// with worldPositionStays saves the world pose in Reparenting before the parent link changes,
    /// then restores it in Reparented, dividing the saved world scale by the new parent's lossy
    /// scale.
    /// </summary>
    public enum Space
    {
        World,
        Self
    }

    public partial class Transform
    {
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        internal virtual Vector3 GetLocalPosition() => localPos;

        internal virtual void SetLocalPosition(Vector3 value) => localPos = value;

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = Quaternion.Normalize(value);
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRot, localScl);
                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRot : parent.rotation * localRot;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>The world scale, exact when no parent is rotated against a non-uniform scale.</summary>
        public Vector3 lossyScale => parent == null ? localScl : Vector3.Scale(parent.lossyScale, localScl);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public void SetPositionAndRotation(Vector3 worldPosition, Quaternion worldRotation)
        {
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * turn;
            else rotation = turn * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        /// <summary>Turns by angle degrees about an axis given in local space.</summary>
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) rotation = rotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        /// <summary>Points forward at the position, keeping up towards worldUp; nothing happens if the position is here.</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude < 1E-10f) return;
            rotation = Quaternion.LookRotation(direction, worldUp);
        }

        /// <summary>Adds a child without any message or pose change (used while building a copy).</summary>
        internal void AttachChild(Transform child)
        {
            child.parentTransform = this;
            Children.Add(child);
        }

        [System.NonSerialized] private (Vector3 position, Quaternion rotation, Vector3 scale) poseBeforeReparent;

        partial void Reparenting(bool worldPositionStays)
        {
            if (worldPositionStays) poseBeforeReparent = (position, rotation, lossyScale);
        }

        partial void Reparented(Transform oldParent, bool worldPositionStays)
        {
            if (!worldPositionStays) return;
            var (worldPos, worldRot, worldScale) = poseBeforeReparent;
            position = worldPos;
            rotation = worldRot;
            var parentScale = parent == null ? Vector3.one : parent.lossyScale;
            localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
        }

        private static float Divide(float a, float b) => b == 0f ? a : a / b;

        partial void CopyPose(Transform from)
        {
            localRot = from.localRot;
            localScl = from.localScl;
            localPosition = from.localPosition;
        }
    }
}
