using UnityEngine;

namespace UiKit.Base
{
    /// <summary>
    /// A view of the UiKit screens: shown and hidden by its owner; ClickClose is its close button.
    /// </summary>
    public abstract class BaseView : MonoBehaviour, IView
    {
        public abstract void Show();
        public abstract void Hide();
        public abstract void ClickClose();
    }
}
