/*
 * Declares the intents the estates-tab presenter reacts to: choosing a tab by flag, forcing the
 * portfolio tab, and asking for a refresh of either estate list. The presenter matches each nested
 * class by its type.
 */
using UiKit.Base;

namespace UiKit.TabEstates
{
    public abstract class TabEstatesIntent : IIntent
    {
        public class ChangeTab : TabEstatesIntent
        {
            /// <summary>
            /// True selects the portfolio estates tab and false selects the user estates tab.
            /// </summary>
            public readonly bool ShowPortfolioEstates;

            public ChangeTab(bool showPortfolioEstates)
            {
                ShowPortfolioEstates = showPortfolioEstates;
            }
        }

        public class ToPortfolioIfNotPortfolio : TabEstatesIntent
        {
        }

        public class RefreshPortfolioEstates : TabEstatesIntent
        {
        }

        public class RefreshUserEstates : TabEstatesIntent
        {
        }
    }
}
