/*
 * Problem cases for the portfolio estate stream, told apart by subtype: Internal carries a message
 * and BadConnection carries nothing. The base class is concrete and public, so a plain instance
 * can also be created.
 */
namespace Domain.Contracts
{
    public class ObservePortfolioEstatesProblem
    {
        public ObservePortfolioEstatesProblem()
        {
        }

        public class Internal : ObservePortfolioEstatesProblem
        {
            public string Message;

            public Internal(string message)
            {
                Message = message;
            }
        }

        public class BadConnection : ObservePortfolioEstatesProblem
        {
        }
    }
}
