/*
 * Minimal view contract: anything that can be shown and hidden.
 */
namespace App.View
{
    public interface IView
    {
        void Show();
        void Hide();
    }
}
