/*
 * Read-only view of the launch status, passing the status holder's observable straight through.
 */
using System;
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.CoreCases
{
    public class GetLaunchedTour
    {
        readonly ITourLaunchStatusHolder statusRepo;

        public GetLaunchedTour(ITourLaunchStatusHolder statusRepo)
        {
            this.statusRepo = statusRepo;
        }

        public IObservable<TourLaunchStatus> Observe()
        {
            return statusRepo.Observe();
        }
    }
}
