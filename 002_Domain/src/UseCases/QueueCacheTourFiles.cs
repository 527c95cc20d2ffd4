/*
 * Runs tour caching jobs one at a time, in arrival order. Enqueue returns a report per tour id,
 * reusing the pending one when that tour is already queued, and starts the processing loop when
 * the queue was idle. The loop runs each job through CacheTourFiles. It removes the job's entry
 * from both the queue and the lookup dictionary when the job finishes or was cancelled before
 * starting.
 */
namespace Domain.UseCases
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using UniRx;

    [Obsolete("Use DownloadTour instead")]
    public class QueueCacheTourFiles 
    {
        private readonly CacheTourFiles cacheTourFiles;

        private readonly Queue<(CacheTourFilesParams args, CachingReport report)> queue = new Queue<(CacheTourFilesParams args, CachingReport report)>();

        /// <summary>
        /// Maps tour id to report for every queued or running job. An entry leaves together with
        /// its queue item.
        /// </summary>
        private readonly Dictionary<int, CachingReport> dict = new Dictionary<int, CachingReport>();
        
        public QueueCacheTourFiles(CacheTourFiles cacheTourFiles)
        {
            this.cacheTourFiles = cacheTourFiles;
        }

        private static CachingReport CreatePendingReport()
        {
            return new CachingReport
                       {
                           Progress = new ReactiveProperty<int>(0),
                           Cancellation = new CancellationTokenSource(),
                           Status = new ReactiveProperty<CachingReport.CachingReportStatus>(CachingReport.CachingReportStatus.Pending)
                       };
        }

        public CachingReport Enqueue(CacheTourFilesParams args)
        {
            var alreadyExists = this.Get(args.TourId);

            if(alreadyExists != null)
                return alreadyExists;
            
             var report = CreatePendingReport();
            this.queue.Enqueue((args, report));
            this.dict.Add(args.TourId, report);

            // The loop leaves the current item in the queue until it finishes. So a count of 1
            // after adding means no loop is running.
            if (this.queue.Count == 1)
                this.Start();

            return report;
        }

        public CachingReport Get(int tourId)
        {
            if (this.dict.ContainsKey(tourId))
                return this.dict[tourId];
            return null;
        }

        private async void Start()
        {
            while (this.queue.Any())
            {
                var item = this.queue.Peek();
                var args = item.args;
                var report = item.report;

                // A job cancelled while waiting is dropped without running.
                if (report.Cancellation.IsCancellationRequested)
                {
                    this.dict.Remove(this.queue.Dequeue().args.TourId);
                    continue;
                }

                await this.cacheTourFiles.Execute(args, report);

                this.dict.Remove(this.queue.Dequeue().args.TourId);
            }
        }
    }
}
