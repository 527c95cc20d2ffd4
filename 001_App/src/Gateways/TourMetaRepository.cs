/*
 * Wraps the local database's meta storage for tours. A failed lookup turns into the default
 * UnableToGetMeta, so the exception's details are dropped.
 */
using Domain;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases;
using System;

namespace App.Gateways
{
    public class TourMetaRepository : ITourMetaRepository
    {
        private readonly IImaginaryDatatbase database;

        public TourMetaRepository(IImaginaryDatatbase database)
        {
            this.database = database;
        }

        public IObservable<Either<UnableToGetMeta, TourMeta>> GetMetaOfTour(int tourid)
        {
            // Left carries default(UnableToGetMeta) whatever the exception was.
            return database.GetMeta(tourid)
                .SelectEither((exception) => Either<UnableToGetMeta, TourMeta>.From(default(UnableToGetMeta)),
                    Either<UnableToGetMeta, TourMeta>.From);
        }

        public void SetMetaForTour(int tourId, TourMeta meta) => database.InsertOrReplace(tourId, meta);

    }
}
