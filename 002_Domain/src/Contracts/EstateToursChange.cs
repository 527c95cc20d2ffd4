/*
 * Pairs an estate id with tour badges; IServerApi exposes it inside Either on its two tour-change
 * streams.
 */
using Domain.Entities;

namespace Domain.Contracts
{
    public struct EstateToursChange
    {
        public readonly int EstateId;
        public readonly TourBadge[] Tours;

        public EstateToursChange(int estateId, TourBadge[] tours)
        {
            EstateId = estateId;
            Tours = tours;
        }
    }
}
