/*
 * Two-state image: SetValue stores the flag and shows trueImage or falseImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.View.UI {
    public class TemplateToggle : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private Sprite trueImage;
        [SerializeField]
        private Sprite falseImage;

        /// <summary>
        /// Starts false, but the image keeps whatever sprite it had until the first SetValue call.
        /// </summary>
        private bool value = false;
        
        public void SetValue(bool newValue)
        {
            value = newValue;
            image.sprite = value ? trueImage : falseImage;
        }
    }
}
