/*
 * Turns the hierarchy's stream of portfolio estate-id responses into a stream of either a problem
 * or the matching estates. Synced ids give the estates, or NotFound when the lookup reports an
 * exception. Unsynced ids still look up their cached estates but deliver them inside a
 * SyncProblem, with the reason. A portfolio never updated yields NeverEverUpdated at once. The
 * pipeline is built once in the constructor, and Observe always returns that same observable.
 */
using System;
using UniRx;
using System.Linq;

namespace Domain.UseCases.EstateCases
{
	
	/// <summary>
	/// Base of the problems this use case can report; callers tell them apart by their nested
	/// subclass type.
	/// </summary>
	public class GetPortfolioEstatesProblem
	{
		public GetPortfolioEstatesProblem(){}

		public class SyncProblem : GetPortfolioEstatesProblem
		{
			/// <summary>
			/// The reason the ids could not be synced, as reported by the hierarchy.
			/// </summary>
			public readonly Contracts.ObservePortfolioEstatesProblem Problem;
			/// <summary>
			/// Estates found for the cached ids, so a caller has something to show alongside the
			/// problem.
			/// </summary>
			public readonly Domain.Entities.Estate[] CachedEstates;

			public SyncProblem(Contracts.ObservePortfolioEstatesProblem problem, Domain.Entities.Estate[] cachedEstates)
			{
				Problem = problem;
				CachedEstates = cachedEstates;
			}
		}
		

		public class NotFound : GetPortfolioEstatesProblem{}

		public class NeverEverUpdated : GetPortfolioEstatesProblem{}
	}

	public class GetPortfolioEstates
	{
		private readonly IObservable<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>> portfolioEstates;

		public GetPortfolioEstates(Contracts.IEstateRepository repo, Contracts.IHierarchyRepository hierarchy)
		{
			// Switch drops the estate lookup of an older id list as soon as a new list arrives, so
			// stale estates are never emitted after newer ids.
			portfolioEstates =
				hierarchy.GetEstateIdsOfPortfolio()
					.Select(response => EstateIdsToEstate(repo, response))
					.Switch();
		}

		public IObservable<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>> Observe() => portfolioEstates;
		
		private static IObservable<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>> EstateIdsToEstate(Contracts.IEstateRepository repo,  Contracts.PortfolioEstateIdsResponse response)
		{
			switch (response)
			{
				case Contracts.PortfolioEstateIdsResponse.Synced synced:
					return 
						repo
							.GetEstates(synced.EstateIds)
							.SelectEither(exception => 
								Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.NotFound()), 
								Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From);
				// Even a successful lookup of cached ids is emitted as a SyncProblem, never as
				// plain estates; a failed lookup becomes NotFound and drops the sync reason.
				case Contracts.PortfolioEstateIdsResponse.Unsynced unsynced:
					return 
						repo
							.GetEstates(unsynced.CachedEstateIds)
							.SelectEither(exception => Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.NotFound()),
								estates => Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.SyncProblem(unsynced.Problem, estates)));				
				case Contracts.PortfolioEstateIdsResponse.NeverEverUpdated neverEverUpdated:
					// No repository lookup is made here; the single problem value is returned
					// immediately.
					return Observable.Return(Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.NeverEverUpdated()));
				default:
					// An unknown response kind yields a stream that never emits, so subscribers
					// just keep the last value.
					return Observable.Never<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>>();
			}
		}
	}
}
