/*
 * Tracks one patch run. It holds the request, progress counters, a status that starts as Pending,
 * and a private CancellationTokenSource whose token is given to the patch work. Cancel signals
 * that token and sets the status to Canceled. Fail stores the exception and sets the status to
 * Faulted. The counters and Status are also written from outside by the code running the patch.
 */
using System;
using System.Threading;
using Domain.Contracts.TourContent;
using Domain.Dto;

namespace Domain.UseCases.TourContentHandling.Dowloader
{
    public class PatchProcess : IPatchProcess
    {
        private readonly CancellationTokenSource CancellationTokenSource;
        public PatchRequest Payload { get; }
        public int Max { get; set; }
        public int Current { get; set; }
        public int TourId => Payload.Id;
        public PatchTaskStatus Status { get; set; }

        public PatchProcess(PatchRequest payload)
        {
            Payload = payload;
            Status = PatchTaskStatus.Pending;
            CancellationTokenSource = new CancellationTokenSource();
        }

        public bool IsCanceled()
        {
            return CancellationTokenSource.IsCancellationRequested;
        }

        public CancellationToken GetCancellationToken()
        {
            return CancellationTokenSource.Token;
        }

        /// <summary>
        /// If the patch is still queued or running, the runner turns the resulting cancellation
        /// into a failure, so Status ends as Faulted rather than Canceled.
        /// </summary>
        public void Cancel()
        {
            CancellationTokenSource.Cancel();
            Status = PatchTaskStatus.Canceled;
        }

        public void Fail(Exception cause)
        {
            FaultCause = cause;
            Status = PatchTaskStatus.Faulted;
        }

        public Exception FaultCause { get; private set; }
    }
}
