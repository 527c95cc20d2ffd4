/*
 * A contract for downloading a tour at a given resolution, whose task ends with one of the
 * DownloadingProcessResponse outcomes.
 */
using UniRx.Async;

namespace Domain.UseCases.CachingCases
{
    public enum DownloadingProcessResponse
    {
        Finish,
        ErrorRetry,
        Cancel,
        ErrorInternal
    }

    public interface IActialDownloading
    {
        UniTask<DownloadingProcessResponse> Execute(int tourId, int resolution);
    }
}
