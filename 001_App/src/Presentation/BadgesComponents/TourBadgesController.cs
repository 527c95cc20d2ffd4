/*
 * Adds six int event streams to the badge controller. Each badge's TourStatusBadge forwards its
 * streams into them, alongside the base click command. Observers subscribe to the controller once
 * and keep getting events across refreshes, because the subjects live as long as the controller.
 * Only the per-badge forwarding subscriptions in badgesSubs are cleared and rebuilt on each bind.
 */
using System;
using UniRx;

namespace App.Presentation.BadgesComponents
{
    public class TourBadgesController : BadgesController
    {
        /// <summary>
        /// These subjects are never completed here, so subscriptions to them stay open for the
        /// controller's lifetime.
        /// </summary>
        private Subject<int> showSubject = new Subject<int>();
        private Subject<int> downloadSubject = new Subject<int>();
        private Subject<int> deleteSubject = new Subject<int>();
        private Subject<int> cancelAndDeleteSubject = new Subject<int>();
        private Subject<int> pauseSubject = new Subject<int>();
        private Subject<int> updateSubject = new Subject<int>();

        public IObservable<int> ShowObserve() => showSubject;
        public IObservable<int> DownloadObserve() => downloadSubject;
        public IObservable<int> DeleteObserve() => deleteSubject;
        public IObservable<int> CancelAndDeleteObserve() => cancelAndDeleteSubject;
        public IObservable<int> PauseObserve() => pauseSubject;
        public IObservable<int> UpdateObserve() => updateSubject;

        /// <summary>
        /// A badge's buttons reach the streams above through its TourStatusBadge, until the next
        /// bind.
        /// </summary>
        protected override void SubscribeBadgesIntents<T>(BadgeView view, T data)
        {
            // The base call keeps the left-click command working for tour badges.
            base.SubscribeBadgesIntents(view, data);
            var status = view.GetComponent<TourStatusBadge>();
            status.ShowObserve().Subscribe(showSubject.OnNext).AddTo(badgesSubs);
            status.DownloadObserve().Subscribe(downloadSubject.OnNext).AddTo(badgesSubs);
            status.DeleteObserve().Subscribe(deleteSubject.OnNext).AddTo(badgesSubs);
            status.CancelAndDeleteObserve().Subscribe(cancelAndDeleteSubject.OnNext).AddTo(badgesSubs);
            status.PauseObserve().Subscribe(pauseSubject.OnNext).AddTo(badgesSubs);
            status.UpdateObserve().Subscribe(updateSubject.OnNext).AddTo(badgesSubs);
        }
    }
}
