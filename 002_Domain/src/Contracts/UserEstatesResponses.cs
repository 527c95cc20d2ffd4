/*
 * Result shapes for the estate id lookups of IHierarchyRepository. Synced carries just ids, while
 * Unsynced pairs a problem with cached ids that may be null. Both bases are abstract with
 * protected constructors, so consumers check which subclass they received. The portfolio variant
 * adds NeverEverUpdated, which carries no data.
 */
namespace Domain.Contracts
{
    public abstract class UserEstateIdsResponse
    {
        protected UserEstateIdsResponse()
        {
        }

        public class Synced : UserEstateIdsResponse
        {
            public readonly int[] EstateIds;

            public Synced(int[] estateIds)
            {
                EstateIds = estateIds;
            }
        }

        /// <summary>
        /// CachedEstateIds is null when built with the one-argument constructor, so consumers must
        /// check it before use.
        /// </summary>
        public class Unsynced : UserEstateIdsResponse
        {
            public readonly ObserveUserEstatesProblem Problem;
            public readonly int[] CachedEstateIds;

            public Unsynced(ObserveUserEstatesProblem problem, int[] cachedEstateIds)
            {
                Problem = problem;
                CachedEstateIds = cachedEstateIds;
            }

            public Unsynced(ObserveUserEstatesProblem problem)
            {
                Problem = problem;
                CachedEstateIds = null;
            }
        }
    }

    public abstract class PortfolioEstateIdsResponse
    {
        protected PortfolioEstateIdsResponse()
        {
        }

        public class Synced : PortfolioEstateIdsResponse
        {
            public readonly int[] EstateIds;

            public Synced(int[] estateIds)
            {
                EstateIds = estateIds;
            }
        }

        /// <summary>
        /// Follows the same null rule for CachedEstateIds as the user variant.
        /// </summary>
        public class Unsynced : PortfolioEstateIdsResponse
        {
            public readonly ObservePortfolioEstatesProblem Problem;
            public readonly int[] CachedEstateIds;

            public Unsynced(ObservePortfolioEstatesProblem problem, int[] cachedEstateIds)
            {
                Problem = problem;
                CachedEstateIds = cachedEstateIds;
            }

            public Unsynced(ObservePortfolioEstatesProblem problem)
            {
                Problem = problem;
                CachedEstateIds = null;
            }
        }

        /// <summary>
        /// Portfolio-only case carrying neither ids nor a problem.
        /// </summary>
        public class NeverEverUpdated : PortfolioEstateIdsResponse
        {
            public NeverEverUpdated() : base()
            {
            }
        }
    }
}
