// Part of the Unity stand-in: the OnMouseEnter/OnMouseOver/OnMouseExit/OnMouseDown/OnMouseUp/
// OnMouseUpAsButton messages that Unity sends, each frame before Update, to the behaviours of the
// collider under the mouse as seen by the cameras (the nearest hit of the frontmost camera).
using System.Linq;

namespace UnityEngine
{
    internal static class MouseEvents
    {
        private static GameObject over;
        private static GameObject down;

        private static void Send(GameObject target, string message)
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (var b in target.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
            {
                if (Lifecycle.Has(b, message)) Lifecycle.Send(b, message);
            }
        }

        private static GameObject Hit()
        {
            foreach (var cam in Camera.allCameras.Where(c => c.targetTexture == null).OrderByDescending(c => c.depth))
            {
                var mouse = Input.mousePosition;
                if (mouse.x < 0 || mouse.y < 0 || mouse.x > cam.pixelWidth || mouse.y > cam.pixelHeight) continue;
                var ray = cam.ScreenPointToRay(mouse);
                // Only 3D colliders are ray cast here; Unity also sends these mouse messages to
                // objects that have 2D colliders.
                if (Physics.Raycast(ray, out var hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers)) return hit.collider.gameObject;
            }
            return null;
        }

        internal static void Run()
        {
            var now = Hit();
            if (now != over)
            {
                Send(over, "OnMouseExit");
                over = now;
                Send(over, "OnMouseEnter");
            }
            Send(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0))
            {
                down = over;
                Send(down, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && down != null)
            {
                Send(down, "OnMouseUp");
                if (down == over) Send(down, "OnMouseUpAsButton");
                down = null;
            }
        }
    }
}
