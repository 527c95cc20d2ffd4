/*
 * Local store of tour files: asynchronously list or check a tour's files, and synchronously delete
 * all of them.
 */
using System.Collections.Generic;
using UniRx.Async;
using Domain.Entities;

namespace Domain.Contracts.TourContent
{
    public interface ILocalTourFilesRepository
    {
        UniTask<IEnumerable<TourFile>> Get(int tourId);
        UniTask<bool> Has(int tourId);
        void DeleteAll();
    }
}
