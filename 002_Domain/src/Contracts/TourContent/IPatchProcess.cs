using Domain.Dto;

using System;
using System.Threading;
using UniRx.Async;

namespace Domain.Contracts.TourContent
{
    /// <summary>
    /// APPLICATION RULE - service that may be used by the core to use patches in the most agnostic way
    /// </summary>
    public interface IPatchProcess
    {
        /// <summary>
        /// Request carrying the dependencies for this patch run.
        /// </summary>
        PatchRequest Payload { get; }
        /// <summary>
        /// Progress bounds; Current counts toward Max.
        /// </summary>
        int Max { get; set; }
        int Current { get; set; }
        int TourId { get; }
        PatchTaskStatus Status { get; set; }

        bool IsCanceled();
        CancellationToken GetCancellationToken();
        void Cancel();
        /// <summary>
        /// Records the exception later exposed through FaultCause.
        /// </summary>
        void Fail(Exception cause);
        Exception FaultCause { get; }
    }

    /// <summary>
    /// Lifecycle of a patch task; Success, Faulted and Canceled end it.
    /// </summary>
    public enum PatchTaskStatus
    {
        Success,
        Faulted,
        Pending,
        Progress,
        Canceled
    }
}
