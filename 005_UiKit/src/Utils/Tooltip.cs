/*
 * Shows its TooltipView while the pointer is over this object and hides it when the pointer
 * leaves. Start fills in the text from the serialized R value, and either SetText overload can
 * replace it later.
 */
using Domain.Entities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
    public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private TooltipView view;
        [SerializeField]
        private R localization;

        public void OnPointerEnter(PointerEventData eventData)
        {
            view.gameObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            view.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any SetText call made before Start is overwritten here by the serialized value.
        /// </summary>
        private void Start()
        {
            SetText(localization);
        }

        public void SetText(string text)
        {
            view.Text = text;
        }

        public void SetText(R localization)
        {
            view.Text = Localization.Localized(localization);
        }
    }
}
