// Stand-in for UnityEngine.Canvas and CanvasGroup: where UI is drawn (as plain state), and group alpha/interactivity.
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    /// <summary>
    /// A root ScreenSpaceOverlay canvas covers the screen: its RectTransform is screen-sized and its
    /// world units are screen pixels, as in Unity.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        internal bool CoversScreen => renderMode == RenderMode.ScreenSpaceOverlay && isRootCanvas;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>Whether the groups above a game object let it be interacted with / hit (enabled groups only).</summary>
        internal static bool Allows(GameObject go, bool forRaycast)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>().Where(g => g.enabled))
                {
                    if (forRaycast ? !g.blocksRaycasts : !g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }
}
