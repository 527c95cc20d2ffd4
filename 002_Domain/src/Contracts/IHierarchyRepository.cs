/*
 * Id hierarchy store: user and portfolio estate ids come back as observables of Synced or Unsynced
 * responses, with setters for fresh ids and separate setters taking a problem. It also maps
 * estates to tour ids and gives a per-tour availability observable.
 */
using System;

namespace Domain.Contracts
{
    public interface IHierarchyRepository
    {
        IObservable<UserEstateIdsResponse> GetEstateIdsOfUser();
        void SetEstatesForUser(int[] estateIds);
        void SetEstatesForUserUnsync(ObserveUserEstatesProblem problem);
        IObservable<PortfolioEstateIdsResponse> GetEstateIdsOfPortfolio();
        void SetEstatesForPortfolio(int[] estateIds);
        void SetEstatesForPortfolioUnsync(ObservePortfolioEstatesProblem problem);

        IObservable<int[]> GetTourIdsOfEstate(int estateId);
        void SetTourIdsForEstate(int estateId, int[] tourIds);

        IObservable<bool> IsAvailableForUser(int tourId);
    }
}
