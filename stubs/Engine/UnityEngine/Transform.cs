// Stand-in for UnityEngine.Transform: the parent/child hierarchy of GameObjects. The spatial part
// (positions, rotations, scale and their maths) lives in TransformSpace.cs. Re-parenting changes
// activeInHierarchy and runs the messages that follow from it, as in Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == this || newParent == parentTransform) return;
            var go = gameObject;
            var before = go.Subtree().Where(g => g.activeInHierarchy).ToList();
            var oldParent = parentTransform;
            Reparenting(worldPositionStays);
            parentTransform?.Children.Remove(this);
            parentTransform = newParent;
            newParent?.Children.Add(this);
            Reparented(oldParent, worldPositionStays);
            if (newParent != null && newParent.gameObject.IsAsset != go.IsAsset)
            {
                foreach (var g in go.Subtree()) g.IsAsset = newParent.gameObject.IsAsset;
            }
            Lifecycle.ActivationChanged(go, before);
        }

        /// <summary>Notes the world pose before a change of parent.</summary>
        partial void Reparenting(bool worldPositionStays);

        /// <summary>Keeps the world pose (or the local one) across a change of parent.</summary>
        partial void Reparented(Transform oldParent, bool worldPositionStays);

        /// <summary>Copies the pose of the transform this one replaces.</summary>
        partial void CopyPose(Transform from);

        /// <summary>Takes the place of another transform of the same object (RectTransform added).</summary>
        internal void TakeOver(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                var i = parentTransform.Children.IndexOf(old);
                parentTransform.Children[i] = this;
            }
            foreach (var child in old.Children)
            {
                Children.Add(child);
                child.parentTransform = this;
            }
            CopyPose(old);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            var list = parentTransform.Children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
    }
}
