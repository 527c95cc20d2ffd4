/*
 * Contract for applying a ContentPatch asynchronously, reporting integer progress, honouring
 * cancellation, and taking the path evaluator and file storage it works with as arguments.
 */
using System;
using Domain.Entities;
using System.Threading;
using UniRx.Async;
using Domain.Dto;

namespace Domain.Contracts.TourContent
{
    public interface IContentPatcher
    {
        UniTask PatchAsync( ContentPatch patch, 
                            IProgress<int> progress,
                            CancellationToken cancellationToken,
                            IPersistencePathsEvaluator evaluator,
                            IStorageForFiles db);
    }
}
