/*
 * Empty state type with no fields; its instances carry no data.
 */
using App.Presentation.BadgesComponents;
using UiKit.Base;

namespace App.State
{
    public class ButtonsBarState : IState
    {
        public ButtonsBarState() : base() {}
    }
}
