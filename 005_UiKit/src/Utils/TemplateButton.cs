/*
 * Replaces the sprite on its serialized Image and holds nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Utils
{
    public class TemplateButton : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        public void SetInfo(Sprite sprite)
        {
            image.sprite = sprite;
        }
    }
}
