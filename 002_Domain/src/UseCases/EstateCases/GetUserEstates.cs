/*
 * Maps the hierarchy's stream of user estate-id responses to either a problem or the user's
 * estates. Only the lookup for the latest response is kept. Synced ids give the estates, or
 * NotFound when the lookup reports an exception. Unsynced responses are sorted by their problem
 * kind before any lookup. The pipeline is built once and shared by every Observe call.
 */
using System;
using UniRx;
using System.Linq;

namespace Domain.UseCases.EstateCases
{
	/// <summary>
	/// Abstract with a protected constructor, so only subclasses such as the nested SyncProblem,
	/// NotFound and NoAuth can be created.
	/// </summary>
	public abstract class GetUserEstatesProblem
	{
		protected GetUserEstatesProblem() {}

		public class SyncProblem : GetUserEstatesProblem
		{
			public readonly Contracts.ObserveUserEstatesProblem Problem;
			/// <summary>
			/// May be null when the response carried no cached ids, so consumers must check it.
			/// </summary>
			public readonly Domain.Entities.Estate[] CachedEstates;

			public SyncProblem(Contracts.ObserveUserEstatesProblem problem, Domain.Entities.Estate[] cachedEstates)
			{
				Problem = problem;
				CachedEstates = cachedEstates;
			}
		}

		public class NotFound : GetUserEstatesProblem { }
		public class NoAuth : GetUserEstatesProblem{ }
	}

	public class GetUserEstates
	{
		private readonly IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> userEstates;

		public GetUserEstates(Contracts.IEstateRepository repo, Contracts.IHierarchyRepository hierarchy)
		{
			// Switch unsubscribes from the previous response's lookup when a new response arrives,
			// so results of older ids are not emitted after newer ones.
			userEstates =
				hierarchy.GetEstateIdsOfUser()
					.Select(response => EstateIdsToEstates(repo, response))
					.Switch();
		}

		public IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> Observe() => userEstates;		

		private static IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> EstateIdsToEstates(Contracts.IEstateRepository repo, Contracts.UserEstateIdsResponse response)
		{
			switch (response)
			{
				case Contracts.UserEstateIdsResponse.Synced synced:
					return SyncedToEitherEstates(synced, repo);
				case Contracts.UserEstateIdsResponse.Unsynced unsynced:
					return UnsyncedToEitherEstates(unsynced, repo);
				default:
					// Response kinds other than Synced and Unsynced give a stream that never
					// emits.
					return Observable.Never<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>>();
			}
		}

		/// <summary>
		/// Unlike the unsynced path there is no Take(1), so every value the repository lookup emits
		/// is passed on as a new result.
		/// </summary>
		private static IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> SyncedToEitherEstates(Contracts.UserEstateIdsResponse.Synced synced, Contracts.IEstateRepository repo) =>
			repo.GetEstates(synced.EstateIds)
				.SelectEither(
					exception => 
						Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.NotFound()),
					Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From);

		

		private static IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> UnsyncedToEitherEstates(Contracts.UserEstateIdsResponse.Unsynced unsynced, Contracts.IEstateRepository repo)
		{
			switch (unsynced.Problem)
			{
				// Missing auth data and a banned user both map to NoAuth, and no cached estates
				// are shown for them.
				case Contracts.ObserveUserEstatesProblem.NoAuthData _:
				case Contracts.ObserveUserEstatesProblem.UserBanned _:
					return Observable.Return(Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.NoAuth()));
				default:
					// Without cached ids the problem comes with no cached estates.
					if (unsynced.CachedEstateIds == null)
						return Observable.Return(Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.SyncProblem(unsynced.Problem, null)));

					// Cached ids are looked up once with Take(1); the result is reported as a sync
					// problem carrying the cached estates, not as a success.
					return
						repo.GetEstates(unsynced.CachedEstateIds)
							.Take(1)
							.SelectEither(exception => Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.NotFound()),
								estates => Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.SyncProblem(unsynced.Problem, estates)));
			}
		}
	}
}
