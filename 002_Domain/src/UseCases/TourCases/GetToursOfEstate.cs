/*
 * Observes the tour ids that the hierarchy holds for an estate. An empty or missing list is
 * reported as an EstateIsEmpty problem instead of an empty array.
 */
namespace Domain.UseCases.TourCases
{
    using System;
    using System.Linq;

    using Contracts;

    using Domain.Entities;

    using UniRx;

    /// <summary>
    /// Base for the problems this use case can report. The protected constructor means only
    /// subclasses such as EstateIsEmpty can be created.
    /// </summary>
    public abstract class GetToursOfEstateProblems
    {

        protected GetToursOfEstateProblems()
        {
        }

        public class EstateIsEmpty : GetToursOfEstateProblems
        {
        }
    }

    public class GetToursOfEstate
    {
        private readonly IToursRepository repo;
        private readonly IHierarchyRepository hierarchy;

        public GetToursOfEstate(IToursRepository repo, IHierarchyRepository hierarchy)
        {
            this.repo = repo;
            this.hierarchy = hierarchy;
        }
        /// <summary>
        /// The lambda's values are tour ids despite its parameter name. For example, null or []
        /// gives Left(EstateIsEmpty), while [5, 8] gives Right([5, 8]).
        /// </summary>
        public IObservable<Either<GetToursOfEstateProblems, int[]>> Observe(int estateId)
            => hierarchy.GetTourIdsOfEstate(estateId)
                        .Select(
                                (estateIds) => estateIds != null && estateIds.Length >= 1
                                                   ? Either<GetToursOfEstateProblems, int[]>.From(estateIds)
                                                   : Either<GetToursOfEstateProblems, int[]>.From(
                                                       new GetToursOfEstateProblems.EstateIsEmpty()));
    }
}
