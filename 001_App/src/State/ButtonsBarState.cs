using App.Presentation.BadgesComponents;

namespace App.State
{
    public class ButtonsBarState : IState
    {
        public ButtonsBarState() : base() {}
    }
}
