/*
 * Returns the tour badges stored locally for the given estate id, taken straight from the local
 * badge repository's GetForEstate. No remote source is involved, so the result reflects only the
 * last sync.
 */
using Domain.Contracts.Browsing.TourBadges;
using Domain.Entities;
using Domain.Templates;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class GetToursBadgesUseCase : IAsyncUseCase<int, TourBadge[]>
    {
        [Inject] private ILocalTourBadgesRepository localTourBadgesRepository;

        public UniTask<TourBadge[]> ExecuteAsync(int estateId, System.Threading.CancellationToken cancellationToken = default)
        {
            return localTourBadgesRepository.GetForEstate(estateId);
        }
    }
}
