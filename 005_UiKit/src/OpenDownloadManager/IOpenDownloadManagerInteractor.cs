/*
 * Streams tour availability changes, each either an unavailability problem or a badge, for the
 * download-manager opener.
 */
using UiKit.Base;
using UiKit.DownloadManager;
using Domain.Entities;
using System;
using Domain.UseCases.TourCases;

namespace UiKit.OpenDownloadManager
{
    public interface IOpenDownloadManagerInteractor : IInteractor
    {
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
    }
}
