/*
 * Writes a localized string, upper-cased if caps is set, into the TextMeshProUGUI on the same
 * GameObject once during Awake, then removes itself.
 */
using Domain.Entities;
using TMPro;
using UnityEngine;

namespace UiKit.Utils
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextMeshProLocalization : MonoBehaviour
    {
        [SerializeField]
        private R value;
        [SerializeField]
        private bool caps;

        private void Awake()
        {
            var result = Localization.Localized(value);

            if (caps)
            {
                result = result.ToUpper();
            }

            GetComponent<TextMeshProUGUI>().text = result;
            // Destroys only this component, not the GameObject. The label keeps the text set here,
            // because nothing in this component runs again.
            Destroy(this);
        }
    }
}
