/*
 * Turns every tour badge change into a per-user availability result. The result is a Right with
 * the badge when the hierarchy says the tour is available to the user, or a Left naming the tour
 * otherwise.
 */
using UniRx;

namespace Domain.UseCases.TourCases
{
    using System;
    using System.Linq;

    using Contracts;

    using Domain.Entities;

    using UniRx;

    /// <summary>
    /// Carries only the id of the tour that the user cannot access.
    /// </summary>
    public class TourIsUnavailableForUser
    {
        public int TourId;

        public TourIsUnavailableForUser(int tourId)
        {
            TourId = tourId;
        }
    }

    public class GetTourBadgeChanges
    {
        private readonly IToursRepository toursRepository;

        private readonly IHierarchyRepository hierarchyRepository;

        public GetTourBadgeChanges(IHierarchyRepository hierarchyRepository, IToursRepository toursRepository)
        {
            this.hierarchyRepository = hierarchyRepository;
            this.toursRepository = toursRepository;
        }

        /// <summary>
        /// Each changed badge is mapped to the availability stream of its tour, keyed by the tour
        /// id. Every availability value then yields a new result for that badge.
        /// </summary>
        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> Observe()
            =>
                this.toursRepository.ObserveAnyTourChanged()
                    .SelectManyWithDiscarding(
                      (badge) => badge.Id,
                      (badge) => this.hierarchyRepository.IsAvailableForUser(badge.Id).Select(
                                                                          (available) => ToEither(badge, available)));

        private static Either<TourIsUnavailableForUser, TourBadge> ToEither(TourBadge badge, bool available)
        {
            if (!available)
                return Either<TourIsUnavailableForUser, TourBadge>.From(new TourIsUnavailableForUser(badge.Id));
            return Either<TourIsUnavailableForUser, TourBadge>.From(badge);
        }
    }
}
