/*
 * Tour meta store: Get yields Either with UnableToGetMeta on the left; Set stores meta.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface ITourMetaRepository
    {
        IObservable<Either<UnableToGetMeta, TourMeta>> GetMetaOfTour(int tourid);
        void SetMetaForTour(int tourid, TourMeta meta);
    }
}
