/*
 * Show and Hide pair for views to open and close themselves.
 */
namespace UiKit.Base
{
    public interface IView
    {
        void Show();
        void Hide();
    }
}
