/*
 * Server gateway in which Execute takes a ServerApiCommand and returns void, while four estate
 * observables carry Either values with a problem or exception on the left. Tour files, for a
 * desired texture resolution, and tour meta are fetched directly as UniTask results wrapped in
 * Either.
 */
using System;
using Domain.Entities;
using UniRx.Async;

namespace Domain.Contracts
{
    public interface IServerApi
    {
        void Execute(ServerApiCommand cmd);

        IObservable<Either<ObserveUserEstatesProblem, Estate[]>> ObserveUserEstates { get; }
        IObservable<Either<ObservePortfolioEstatesProblem, Estate[]>> ObservePortfolioEstates { get; }
        IObservable<Either<System.Exception, EstateToursChange>> ObserveChangeOfToursOfAnyUserEstate { get; }
        IObservable<Either<System.Exception, EstateToursChange>> ObserveChangeOfToursOfAnyPortfolioEstate { get; }

        UniTask<Either<System.Exception, TourFiles>> GetFilesOfTour(int tourid, int desiredTexturesResolution);
        UniTask<Either<System.Exception, TourMeta>> GetMetaOfTour(int tourid);
    }
}
