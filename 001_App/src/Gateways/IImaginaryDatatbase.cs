/*
 * Declares an estate and tour store: lookups of estates, tour metas and tour badges return
 * observables of Either, holding an Exception or the value, and InsertOrReplace writes each kind.
 */
using System;
using Domain.Entities;
using JetBrains.Annotations;
using Zenject;

namespace App.Gateways
{
    [UsedImplicitly]
    public interface IImaginaryDatatbase
    {
        IObservable<Either<Exception, Estate>> GetEstate(int estateId);
        IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds);
        
        void InsertOrReplace(Estate estate);
        
        IObservable<Either<Exception, TourMeta>> GetMeta(int tourId);
        /// <summary>
        /// A meta is stored under the tour id passed beside it, not one taken from the meta.
        /// </summary>
        void InsertOrReplace(int tourId, TourMeta meta);
        
        IObservable<Either<Exception, TourBadge>> GetTour(int tourId);
        IObservable<Either<Exception, TourBadge[]>> GetTours(int[] tourIds);
        IObservable<Either<Exception, TourBadge[]>> GetAllTours();
        
        void InsertOrReplace(TourBadge badge);

    }
}
