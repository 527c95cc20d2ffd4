/*
 * Holds the toast to display. A null Toast marks a state that the view ignores.
 */
using UiKit.Base;

namespace UiKit.Toast
{
    public class ToastState : IState
    {
        public readonly Toast Toast;

        public ToastState(Toast toast)
        {
            Toast = toast;
        }
    }
}
