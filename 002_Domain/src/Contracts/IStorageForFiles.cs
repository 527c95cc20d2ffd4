/*
 * Tracks file records per tour: files are added or removed asynchronously, then queried by status
 * (not downloaded, or to delete), and single files are marked downloaded with their local URL.
 */
using System.Collections.Generic;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface IStorageForFiles
    {
        UniRx.Async.UniTask AddFilesForTour(int tourid, IEnumerable<TourFile> files);
        UniRx.Async.UniTask RemoveFilesFromTour(int tourid, IEnumerable<TourFile> files);

        IEnumerable<TourFile> GetFilesWithStatusNotDownloadedForTour(int tourid);
        IEnumerable<TourFile> GetFilesWithStatusToDeleteForTour(int tourid);

        void RemoveFilesRecordsWithStatusToDeleteForTour(int tourid);
        void MarkFileAsDownloaded(int fileid, string localUrl);
    }
}
