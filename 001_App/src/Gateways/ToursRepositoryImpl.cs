/*
 * Forwards tour reads to the local database and publishes tour changes. ObserveAnyTourChanged
 * emits every stored tour once, then each badge later passed to SetTour. SetTour notifies
 * subscribers even when the database write failed, because that error is only logged.
 */
using Domain;
using Domain.Contracts;
using Domain.Entities;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace App.Gateways
{
    public class ToursRepositoryImpl : IToursRepository
    {
        private readonly IImaginaryDatatbase database;
        private readonly Subject<TourBadge> changes;

        public ToursRepositoryImpl(IImaginaryDatatbase database)
        {
            this.database = database;
            changes = new Subject<TourBadge>();
        }

        public IObservable<Either<Exception, TourBadge>> GetTour(int tourId) => database.GetTour(tourId);

        public IObservable<Either<Exception, TourBadge[]>> GetTours(int[] tourIds) => database.GetTours(tourIds);

        public IObservable<Either<Exception, TourBadge[]>> GetAllTours() => database.GetAllTours();

        public IObservable<TourBadge> ObserveAnyTourChanged()
        {
            // Each subscription queries all tours again and flattens the array into single badges.
            // A failed query contributes nothing, but the live changes still arrive.
            return Observable.Merge(GetAllTours().WhereRight().Select(badges => badges.ToObservable()).Merge(), changes);
        }

        public void SetTour(TourBadge badge)
        {
            try
            {
                database.InsertOrReplace(badge);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            // Emitted after the write attempt, whether or not it succeeded.
            changes.OnNext(badge);
        }

        public void SetTours(TourBadge[] badges)
        {
            // For badges with ids 3 and 7 this logs "SetTours(|3|7)".
            Debug.Log("SetTours(" + badges.Aggregate(string.Empty, (s, badge) => $"{s}|{badge.Id}") + ")");
            foreach (var badge in badges)
            {
                SetTour(badge);
            }
        }
    }
}
