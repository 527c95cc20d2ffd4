// Stand-in for UnityEngine.RectTransform and RectTransformUtility: a UI transform placed by anchors,
// pivot, anchoredPosition and sizeDelta inside the parent's rect, as Unity lays it out. Its local
// position follows from those (and setting it moves anchoredPosition).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        private Vector2 anchoredPositionValue;
        private float depth;

        public Vector2 anchorMin
        {
            get => anchorMinValue;
            set => anchorMinValue = value;
        }

        public Vector2 anchorMax
        {
            get => anchorMaxValue;
            set => anchorMaxValue = value;
        }

        /// <summary>Set from code, the pivot moves the rect around the kept anchoredPosition, as in Unity.</summary>
        public Vector2 pivot
        {
            get => pivotValue;
            set => pivotValue = value;
        }

        public Vector2 sizeDelta
        {
            get => sizeDeltaValue;
            set => sizeDeltaValue = value;
        }

        public Vector2 anchoredPosition
        {
            get => anchoredPositionValue;
            set => anchoredPositionValue = value;
        }

        public Vector2 offsetMin
        {
            get => anchoredPositionValue - Vector2.Scale(sizeDeltaValue, pivotValue);
            set
            {
                var offset = value - offsetMin;
                sizeDeltaValue -= offset;
                anchoredPositionValue += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPositionValue + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue);
            set
            {
                var offset = value - offsetMax;
                sizeDeltaValue += offset;
                anchoredPositionValue += Vector2.Scale(offset, pivotValue);
            }
        }

        /// <summary>The parent's rect in its local space; empty when the parent is no RectTransform.</summary>
        private Rect ParentRect => parent is RectTransform p ? p.rect : Rect.zero;

        /// <summary>A root overlay canvas on this object, which makes it cover the screen.</summary>
        private Canvas ScreenCanvas
        {
            get
            {
                var c = gameObject != null ? gameObject.GetComponent<Canvas>() : null;
                return c != null && c.CoversScreen ? c : null;
            }
        }

        /// <summary>The rect in local space, relative to the pivot.</summary>
        public Rect rect
        {
            get
            {
                var canvas = ScreenCanvas;
                var size = canvas != null
                    ? new Vector2(Screen.width, Screen.height) / canvas.scaleFactor
                    : sizeDeltaValue + Vector2.Scale(ParentRect.size, anchorMaxValue - anchorMinValue);
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Where the anchors put the pivot when anchoredPosition is zero, in the parent's space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                var p = ParentRect;
                var anchor = anchorMinValue + Vector2.Scale(anchorMaxValue - anchorMinValue, pivotValue);
                return p.position + Vector2.Scale(p.size, anchor);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            if (ScreenCanvas != null)
            {
                var centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                return parent == null ? centre : parent.InverseTransformPoint(centre);
            }
            var xy = AnchorReference + anchoredPositionValue;
            return new Vector3(xy.x, xy.y, depth);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            anchoredPositionValue = (Vector2)value - AnchorReference;
            depth = value.z;
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var i = (int)axis;
            var s = sizeDeltaValue;
            s[i] = size - ParentRect.size[i] * (anchorMaxValue[i] - anchorMinValue[i]);
            sizeDeltaValue = s;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The ray through a screen point: from the camera when there is one, else straight into the
        /// screen as for a ScreenSpaceOverlay canvas, whose world units are screen pixels.
        /// </summary>
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var normal = rect.rotation * Vector3.back;
            var denominator = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denominator) < 1E-6f) return false;
            var distance = Vector3.Dot(rect.position - ray.origin, normal) / denominator;
            if (distance < 0f) return false;
            worldPoint = ray.GetPoint(distance);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
