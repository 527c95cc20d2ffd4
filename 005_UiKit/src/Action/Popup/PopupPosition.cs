using UiKit.Utils;
using UiKit.Zenject;
using Zenject;
using UnityEngine;

namespace UiKit.Action.Popup
{
    /// <summary>
    /// Places a popup at a world point and flips its background so it opens toward the screen
    /// centre. It projects the point through the injected camera. Near the top or bottom quarter it
    /// pivots the background vertically, otherwise horizontally, offset by 10 units from the
    /// anchor.
    /// </summary>
    public class PopupPosition : MonoBehaviour, INeedInjectBeforeUse
    {
        [Inject] private CameraMarker cameraMarker;

        [SerializeField] private RectTransform bgRect;
        [SerializeField] private bool usePosition;
        [SerializeField] private bool useRotation;

        public void SetPosition(Vector3 position)
        {
            var posScreen = cameraMarker.Camera.WorldToScreenPoint(position);
            if (usePosition)
                transform.position = position;
            else
                gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(posScreen.x, posScreen.y);

            if (useRotation)
                transform.rotation = cameraMarker.gameObject.transform.rotation;

            // Outside the middle half of the screen height the popup opens up or down. On a
            // 1000-pixel-high screen, y=900 pivots on the top edge so the popup hangs below the
            // point, and y=100 pivots on the bottom edge so it sits above.
            if (posScreen.y > Screen.height * 0.75F ||
                posScreen.y < Screen.height * 0.25F)
            {
                if (posScreen.y > Screen.height * 0.5F)
                {
                    bgRect.pivot = new Vector2(.5F, 1F);
                    bgRect.anchoredPosition = new Vector2(0F, -10F);
                }
                else
                {
                    bgRect.pivot = new Vector2(.5F, 0F);
                    bgRect.anchoredPosition = new Vector2(0F, 10F);
                }
            }
            else
            {
                // In the right half the pivot is the right edge, so the popup extends left. In the
                // left half it extends right.
                if (posScreen.x > Screen.width * 0.5F)
                {
                    bgRect.pivot = new Vector2(1F, .5F);
                    bgRect.anchoredPosition = new Vector2(-10F, 0F);
                }
                else
                {

                    bgRect.pivot = new Vector2(0F, .5F);
                    bgRect.anchoredPosition = new Vector2(10F, 0F);
                }
            }
        }
    }
}
