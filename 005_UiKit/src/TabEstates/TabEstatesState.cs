/*
 * An immutable snapshot of which estates tab is selected, built by the presenter from the observed
 * flag.
 */
using UiKit.Base;

namespace UiKit.TabEstates
{
    public class TabEstatesState : IState
    {
        public readonly bool ShowPortfolioEstates;

        public TabEstatesState(bool showPortfolioEstates)
        {
            ShowPortfolioEstates = showPortfolioEstates;
        }
    }
}
