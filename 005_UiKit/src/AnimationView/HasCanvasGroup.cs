/*
 * Exposes a CanvasGroup set in the inspector, and its own GameObject, through IHasCanvasGroup.
 */
using UnityEngine;

namespace UiKit.AnimationView
{
    public class HasCanvasGroup : MonoBehaviour, IHasCanvasGroup
    {
        [SerializeField] private CanvasGroup canvasGroup;
        public CanvasGroup CanvasGroup => canvasGroup;

        GameObject IHasCanvasGroup.gameObject => this.gameObject;
    }
}
