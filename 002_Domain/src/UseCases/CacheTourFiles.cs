/*
 * Downloads every file of a tour into the binary cache, then stores the tour's meta and marks the
 * tour's record offline. Progress and outcome go to a CachingReport the caller builds;
 * Cancellation, Progress and Status must all be set, because Execute reads the token and writes
 * Status at once. Each file is linked to the tour whether it was fetched now or was already
 * cached.
 */
namespace Domain.UseCases
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using Domain.Contracts.Cache;

    using UniRx;
    using UniRx.Async;

    using UnityEngine.Networking;

    public struct CacheTourFilesParams
    {
        public int TourId;
        public int Resolution;
        public string AuthToken;
    }

    public class CachingReport
    {
        public enum CachingReportStatus
        {
            Pending,
            Caching,
            Done,
            Cancelled,
            Failed
        }

        /// <summary>
        /// Percent of the tour's bytes in the cache.
        /// </summary>
        public ReactiveProperty<int> Progress;
        /// <summary>
        /// Cancelling this source ends the run with Status set to Cancelled.
        /// </summary>
        public CancellationTokenSource Cancellation;
        public ReactiveProperty<CachingReportStatus> Status;
    }

    /// <summary>
    /// Puts every file of a tour and its meta into the cache, links the files to the tour and marks
    /// it offline. Files already cached are linked without being fetched again.
    /// </summary>
    [Obsolete("Use DownloadTour instead")]
    public class CacheTourFiles
    {
        private readonly GetTourFiles getTourFiles;
        private readonly ICache<Uri, byte[]> binaryCache;
        private readonly ICacheLinker linker;
        private readonly ITourCacheRecord tourRecords;
        private readonly GetTourMeta getTourMeta;
        private readonly AddTourMetaToCache addTourMetaToCache;

        public CacheTourFiles(GetTourFiles getTourFiles, ICache<Uri, byte[]> binaryCache, ICacheLinker linker,
            ITourCacheRecord tourRecords, GetTourMeta getTourMeta, AddTourMetaToCache addTourMetaToCache)
        {
            this.getTourFiles = getTourFiles;
            this.binaryCache = binaryCache;
            this.linker = linker;
            this.tourRecords = tourRecords;
            this.getTourMeta = getTourMeta;
            this.addTourMetaToCache = addTourMetaToCache;
        }

        public async UniTask Execute(CacheTourFilesParams args, CachingReport report)
        {
            var token = report.Cancellation.Token;
            report.Status.Value = CachingReport.CachingReportStatus.Caching;
            try
            {
                // The file list is materialised with ToList so it can be summed and then iterated
                // without being fetched twice.
                var files = (await this.getTourFiles.ExecuteAsync(new GetTourFilesParams { TourId = args.TourId, Resolution = args.Resolution, AuthToken = args.AuthToken }, token)).ToList();
                // Math.Max keeps the divisor at least 1, so a list with no files or only zero
                // sizes cannot divide by zero; an empty list leaves Progress unchanged.
                var total = Math.Max(1, files.Sum(file => file.Size));
                var done = 0;
                foreach (var file in files)
                {
                    // Cancellation is checked before each file, and the web request itself also
                    // awaits with the token.
                    token.ThrowIfCancellationRequested();
                    var uri = new Uri(file.Url);
                    // A file already cached is not downloaded again but is still linked and
                    // counted toward progress.
                    if (!this.binaryCache.Has(uri))
                    {
                        var request = await UnityWebRequest.Get(uri).SendWebRequest().ConfigureAwait(cancellationToken: token);
                        Api.UnityWebRequestExtensions.ThrowIfError(request);
                        await this.binaryCache.Put(uri, request.downloadHandler.data);
                    }

                    this.linker.Link(args.TourId, uri.AbsoluteUri);
                    done += file.Size;
                    // Integer percent of bytes handled so far, e.g. sizes 300 and 700 give total
                    // 1000, so Progress goes to 30 and then 100.
                    report.Progress.Value = done * 100 / total;
                }

                // The meta and the offline record are written only after every file succeeds; an
                // earlier failure leaves both untouched.
                this.addTourMetaToCache.Execute(args.TourId, await this.getTourMeta.RawFromServerAsync(args.TourId));
                this.tourRecords.AddOrUpdate(args.TourId, true);
                report.Status.Value = CachingReport.CachingReportStatus.Done;
            }
            catch (OperationCanceledException)
            {
                // Cancellation becomes a status instead of an exception, and so does any other
                // failure below, after it is logged, so errors inside the try never propagate to
                // the caller.
                report.Status.Value = CachingReport.CachingReportStatus.Cancelled;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
                report.Status.Value = CachingReport.CachingReportStatus.Failed;
            }
        }
    }
}
