/*
 * Read-only contract that asynchronously returns the tour badges for one estate.
 */
using UniRx.Async;
using Domain.Entities;

namespace Domain.Contracts.Browsing.TourBadges
{
    public interface ITourBadgesRepository
    {
        UniTask<TourBadge[]> GetForEstate(int estateId);
    }
}
