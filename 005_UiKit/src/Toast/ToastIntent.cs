/*
 * The single intent, which carries a toast to show. The view dispatches it with a null toast to
 * clear the state.
 */
using UiKit.Base;

namespace UiKit.Toast
{
    public abstract class ToastIntent : IIntent
    {
        public class ShowToast : ToastIntent
        {
            public readonly Toast Toast;

            public ShowToast(Toast toast)
            {
                Toast = toast;
            }
        }
    }
}
