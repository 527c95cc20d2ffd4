/*
 * Asynchronously fetches a tour's file list from a remote source.
 */
using System.Collections.Generic;
using UniRx.Async;
using Domain.Entities;

namespace Domain.Contracts.TourContent
{
    public interface IRemoteTourFilesRepository
    {
        UniTask<IEnumerable<TourFile>> Get(int tourId);
    }
}
