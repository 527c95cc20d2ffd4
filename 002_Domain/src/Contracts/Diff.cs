/*
 * Groups tour files into three arrays, to download, delete and keep, as returned by
 * ITourPersistenceHandle.EvaluateDiff; the constructor stores the arrays as given.
 */
using Domain.Entities;

namespace Domain.Contracts
{
    public struct Diff
    {
        public readonly TourFile[] Download;
        public readonly TourFile[] Delete;
        public readonly TourFile[] Keep;

        public Diff(TourFile[] download, TourFile[] delete, TourFile[] keep)
        {
            Download = download;
            Delete = delete;
            Keep = keep;
        }
    }
}
