/*
 * Per-tour file persistence: async download or delete of one TourFile, and EvaluateDiff turns a
 * TourFiles set into a Diff.
 */
using Domain.Entities;
using UniRx.Async;

namespace Domain.Contracts
{
    public interface ITourPersistenceHandle
    {
        UniTask DownloadForTour(int tourId, TourFile file);
        UniTask DeleteForTour(int tourId, TourFile file);
        UniTask<Diff> EvaluateDiff(int tourId, TourFiles files);
    }
}
