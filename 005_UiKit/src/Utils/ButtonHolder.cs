using UnityEngine;

namespace UiKit.Utils
{
    /// <summary>
    /// Shows its object while the mouse is over the button it sits on (a hover image).
    /// </summary>
    public class ButtonHolderActive : MonoBehaviour
    {
        [SerializeField] private GameObject target;

        protected virtual bool ShownOnHover => true;

        private void OnMouseEnter() => target.SetActive(ShownOnHover);

        private void OnMouseExit() => target.SetActive(!ShownOnHover);

        private void OnDisable() => target.SetActive(!ShownOnHover);
    }

    /// <summary>
    /// Hides its object while the mouse is over the button it sits on (the image under a hover one).
    /// </summary>
    public class ButtonHolderDisable : ButtonHolderActive
    {
        protected override bool ShownOnHover => false;
    }
}
