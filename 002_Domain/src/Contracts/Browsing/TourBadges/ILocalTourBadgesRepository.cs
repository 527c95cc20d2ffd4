/*
 * Adds local writes to the badge reads: save an estate's badges, get or save one tour's badge, and
 * mark a tour offline.
 */
using UniRx.Async;
using Domain.Entities;

namespace Domain.Contracts.Browsing.TourBadges
{
    public interface ILocalTourBadgesRepository : ITourBadgesRepository
    {
        UniTask Save(int estateId, TourBadge[] tourBadges);
        UniTask<TourBadge> GetByTourId(int tourId);
        UniTask SaveTour(TourBadge prw);
        UniTask MarkTourAsOffline(int tourId);
    }

}
