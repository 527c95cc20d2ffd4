/*
 * Pointer hit-testing helpers based on the mouse position. GetOverlayUI returns the focused UI
 * object under the pointer, but only when it sits on a screen-space-overlay canvas. RaycastUI and
 * RaycastWorld cast into UI or physics and return the nearest hit on an allowed layer.
 * FindFirstRaycast can also cast a physics ray from a camera marker to correct the chosen result's
 * world point and normal.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
    public static class RaycastUtil
    {
        public static GameObject GetOverlayUI()
        {
            // Returns early when the EventSystem reports that the pointer is not over any UI
            // object.
            if (!IsOverUI())
            {
                return null;
            }

            if (EventSystem.current.currentInputModule == null)
            {
                return null;
            }

            // The method used below belongs to StandaloneInputModule, so any other input module
            // gives null.
            if (EventSystem.current.currentInputModule is not StandaloneInputModule sim)
            {
                return null;
            }

            var gameObject = GetCurrentFocusedGameObject(sim);
            if (gameObject == null)
            {
                return null;
            }

            var canvas = gameObject.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                return null;
            }

            // Objects under camera-space or world-space canvases are rejected, so only overlay UI
            // is returned.
            return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? gameObject : null;
        }

        public static RaycastResult? RaycastUI(LayerMask layerMask)
        {
            // Raycasts at the mouse position with every raycaster of the current EventSystem, then
            // filters the hits by layer.
            var pointerData = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition
            };

            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);
            return FindFirstRaycast(results, layerMask);
        }

        public static RaycastHit? RaycastWorld(Camera camera, LayerMask layerMask)
        {
            if (camera == null)
            {
                return null;
            }

            // Hits are collected on all layers up to 2500 units and filtered afterwards.
            // RaycastAll gives no order, so the hits are sorted by distance and the nearest
            // allowed hit wins.
            var results = Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition), 2500);
            if (results == null || results.Length == 0)
            {
                return null;
            }

            Array.Sort(results, new RaycastHitCompare());

            foreach (var hit in results)
            {
                if (ContainsLayerMask(layerMask, hit.collider.gameObject.layer))
                {
                    return hit;
                }
            }

            return null;
        }

        public static RaycastResult? FindFirstRaycast(List<RaycastResult> raycastResults, LayerMask layerMask,
            CameraMarker cameraMarker = null, Func<RaycastResult, bool> isPhysicsRaycaster = null)
        {
            if (raycastResults == null || raycastResults.Count == 0)
            {
                return null;
            }

            // Sorts the caller's list in place, nearest first, so the loop below picks the closest
            // result on an allowed layer.
            raycastResults.Sort(new RaycastUICompare());

            RaycastResult? first = null;

            for (var i = 0; i < raycastResults.Count; i++)
            {
                if (ContainsLayerMask(layerMask, raycastResults[i].gameObject.layer))
                {
                    first = raycastResults[i];
                    break;
                }
            }

            // The result comes back unchanged unless all of these hold: a marker and a predicate
            // are given, the predicate accepts the chosen result, and something nearer on a
            // disallowed layer was hit first.
            if (cameraMarker == null || isPhysicsRaycaster == null || first == null ||
                !isPhysicsRaycaster.Invoke(first.Value) ||
                raycastResults[0].Equals(first.Value))
            {
                return first;
            }

            var modified = first.Value;

            // Casts from the marker toward the nearest result's world point with no layer filter,
            // and looks for the chosen object's own collider along that ray.
            var results = Physics.RaycastAll(
                new Ray(cameraMarker.transform.position,
                    raycastResults[0].worldPosition - cameraMarker.transform.position));

            foreach (var raycastHit in results)
            {
                if (!raycastHit.collider.gameObject.Equals(modified.gameObject))
                {
                    continue;
                }

                // Keeps the chosen result but moves its world position and normal to where the
                // marker's ray hits that object's collider.
                modified.worldPosition = raycastHit.point;
                modified.worldNormal = raycastHit.normal;
                return modified;
            }

            // If the ray never reaches the chosen object's collider, the method returns null
            // instead of the chosen result.
            return null;
        }

        public static bool ContainsLayerMask(LayerMask layerMask, int layer)
        {
            // True when the layer's bit is already set in the mask. With mask 5 (bits 0 and 2),
            // layer 2 gives 5 | 4 = 5, so true; layer 1 gives 5 | 2 = 7, so false.
            return layerMask == (layerMask | (1 << layer));
        }

        private static bool IsOverUI()
        {
            return EventSystem.current.IsPointerOverGameObject();
        }

        private static GameObject GetCurrentFocusedGameObject(StandaloneInputModule sim)
        {
            var parameters = new object[0];
            var type = typeof(StandaloneInputModule);
            // Calls a non-public instance method through reflection, and any result that is not a
            // GameObject becomes null.
            var methodInfo = type.GetMethod("GetCurrentFocusedGameObject",
                BindingFlags.NonPublic | BindingFlags.Instance);
            var go = methodInfo.Invoke(sim, parameters);

            return go is GameObject gameObject ? gameObject : null;
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        private class RaycastHitCompare : IComparer<RaycastHit>
        {
            /// <summary>
            /// Orders physics hits by ascending distance.
            /// </summary>
            public int Compare(RaycastHit x, RaycastHit y)
            {
                return x.distance.CompareTo(y.distance);
            }
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        private class RaycastUICompare : IComparer<RaycastResult>
        {
            public int Compare(RaycastResult x, RaycastResult y)
            {
                return x.distance.CompareTo(y.distance);
            }
        }
    }
}
