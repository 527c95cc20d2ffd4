/*
 * Commands passed to IServerApi.Execute, one nested subclass per request kind. The base is
 * abstract, so callers create a subclass. User-side commands carry Credentials, while
 * portfolio-side commands do not. Fields are public and mutable, so a command can be altered after
 * construction.
 */
using Domain.Entities;

namespace Domain.Contracts
{
    public abstract class ServerApiCommand
    {
        protected ServerApiCommand()
        {
        }

        public class PullUserEstates : ServerApiCommand
        {
            public Credentials Credentials;

            public PullUserEstates(Credentials credentials)
            {
                this.Credentials = credentials;
            }
        }

        public class PullPortfolioEstates : ServerApiCommand
        {
            public PullPortfolioEstates()
            {
            }
        }

        public class PullToursOfUserEstate : ServerApiCommand
        {
            public int EstateId;
            public Credentials Credentials;

            public PullToursOfUserEstate(int estateId, Credentials credentials)
            {
                EstateId = estateId;
                this.Credentials = credentials;
            }
        }

        public class PullToursOfPortfolioEstate : ServerApiCommand
        {
            public int EstateId;

            public PullToursOfPortfolioEstate(int estateId)
            {
                EstateId = estateId;
            }
        }
    }
}
