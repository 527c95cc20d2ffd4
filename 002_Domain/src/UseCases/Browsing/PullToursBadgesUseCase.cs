/*
 * Syncs one estate's tour badges from the remote repository into local storage. Local badges whose
 * Id is missing from the remote list are marked ToDelete and saved. Each remote badge is then
 * saved with a state derived from its local counterpart, and it takes over that counterpart's
 * MetaUrl.
 */
using System;
using System.Linq;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Entities;
using Domain.Templates;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class PullToursBadgesUseCase : IAsyncUseCase
    {
        [Inject] private IRemoteTourBadgesRepository remoteTourBadgesRepository;
        [Inject] private ILocalTourBadgesRepository localTourBadgesRepository;

        public async UniTask ExecuteForEstateAsync(int estateId)
        {
            var remotePreviews = await remoteTourBadgesRepository.GetForEstate(estateId);

            var localTourPreview = await localTourBadgesRepository.GetForEstate(estateId);
            // This is a set difference by Id: local ids {1,2,3} against remote ids {2,3,4} mark
            // only badge 1.
            var deleted = localTourPreview.Where(lc => remotePreviews.All(rm => lc.Id != rm.Id));
            foreach (var tour in deleted)
            {
                tour.State = TourBagdeState.ToDelete;
                localTourBadgesRepository.SaveTour(tour);
            }

            foreach (var remotePreview in remotePreviews)
            {
                var localPreview = localTourPreview.FirstOrDefault(x => x.Id == remotePreview.Id);

                remotePreview.State = CalculateStatus(localPreview, remotePreview);
                // The MetaUrl is carried over from the local copy, so a badge that is new locally
                // is saved with a null MetaUrl.
                remotePreview.MetaUrl = localPreview?.MetaUrl;

                localTourBadgesRepository.SaveTour(remotePreview);
            }
        }

        /// <summary>
        /// Here old is the stored badge and nw is the fetched one. With no stored badge the state
        /// is Online. When IsUpdatedEquals holds, the stored state is kept, except that ToDelete
        /// goes back to Online. Otherwise Offline becomes Deprecated, Online and Deprecated stay as
        /// they are, and ToDelete becomes Online.
        /// </summary>
        private static TourBagdeState CalculateStatus(TourBadge old, TourBadge nw)
        {
            if (old == null)
            {
                return TourBagdeState.Online;
            }

            if (old.IsUpdatedEquals(nw))
            {
                if (old.State == TourBagdeState.ToDelete)
                {
                    return TourBagdeState.Online;
                }

                return old.State;
            }

            switch (old.State)
            {
                case TourBagdeState.Online: return TourBagdeState.Online;
                case TourBagdeState.Offline: return TourBagdeState.Deprecated;
                case TourBagdeState.Deprecated: return TourBagdeState.Deprecated;
                case TourBagdeState.ToDelete: return TourBagdeState.Online;
                // Any state value outside the four handled ones throws.
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
