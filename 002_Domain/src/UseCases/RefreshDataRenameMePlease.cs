/*
 * Keeps the local estate, tour and hierarchy repositories in step with the server. The constructor
 * subscribes to the server's estate and tour-change streams. Execute and the Refresh methods only
 * send pull commands, and the results arrive through those subscriptions. A successful estate list
 * stores the estates, records their ids for the portfolio or the user, and then pulls the tours of
 * each estate. Each tour change replaces the estate's tour ids and merges every badge into the
 * tour repository. Downloaded tours whose update time changed become Deprecated, and their new
 * total size is filled in later.
 */
namespace Domain.UseCases
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Domain.Contracts;
    using Domain.Entities;

    using UniRx;
    using UniRx.Async;

    using UnityEngine;

    public class RefreshDataRenameMePleaseProblems
    {
        
    }
    public class RefreshDataRenameMePlease
    {
        public Subject<RefreshDataRenameMePleaseProblems> problems;
        /// <summary>
        /// Read-only view of the problems subject for subscribers.
        /// </summary>
        public IObservable<RefreshDataRenameMePleaseProblems> Problems => this.problems;

        private readonly IServerApi server;

        private readonly IAuthService auth;

        private readonly IHierarchyRepository hierarchy;

        private readonly IEstateRepository estateRepo;

        private readonly IToursRepository tourRepo;
        public RefreshDataRenameMePlease(IToursRepository tourRepo, IEstateRepository estateRepo, IHierarchyRepository hierarchy, IAuthService auth, IServerApi server)
        {
            this.tourRepo = tourRepo;
            this.estateRepo = estateRepo;
            this.hierarchy = hierarchy;
            this.auth = auth;
            this.server = server;

            problems = new Subject<RefreshDataRenameMePleaseProblems>();


            // Estates are stored before their ids go into the hierarchy and before tour pulls are
            // issued for them.
            this.server.ObservePortfolioEstates.Subscribe(
                                                               (eitherEstates) =>
                                                                   {
                                                                       if (eitherEstates.TryGetRight(out var estates))
                                                                       {
                                                                           var eIds = estates.Select(e => e.Id).ToArray();
                                                                           this.estateRepo.SetEstates(estates);
                                                                           hierarchy.SetEstatesForPortfolio(eIds);
                                                                           RefreshPortfolioTours(eIds);
                                                                       }

                                                                       // On a failure the hierarchy is told that the
                                                                       // portfolio estate list is out of sync. No estates
                                                                       // are removed here.
                                                                       if (eitherEstates.TryGetLeft(out var problem))
                                                                       {
                                                                           hierarchy.SetEstatesForPortfolioUnsync(problem);
                                                                       }
                                                                   });

            this.server.ObserveUserEstates.Subscribe(
                                                          (eitherEstates) =>
                                                              {
                                                                  if(eitherEstates.TryGetRight(out var estates))
                                                                  {
                                                                      // Same flow as the portfolio handler, but the ids
                                                                      // are recorded as the user's estates and the tours
                                                                      // are pulled with credentials.
                                                                      var eIds = estates.Select(e => e.Id).ToArray();
                                                                      Debug.Log($"В иерархию успешно добавлено {eIds.Length} эстейтов");
                                                                      this.estateRepo.SetEstates(estates);
                                                                      hierarchy.SetEstatesForUser(eIds);
                                                                      // RefreshUserTours checks credentials itself, so
                                                                      // these tour pulls are skipped if the user has no
                                                                      // credentials by then.
                                                                      RefreshUserTours(eIds);
                                                                  }

                                                                  if (eitherEstates.TryGetLeft(out var problem))
                                                                  {
                                                                      hierarchy.SetEstatesForUserUnsync(problem);
                                                                  }
                                                              });

            this.server.ObserveChangeOfToursOfAnyPortfolioEstate.Subscribe(
                                                                                 (eitherChange) =>
                                                                                     {
                                                                                         if(eitherChange.TryGetRight(out var change))
                                                                                         {
                                                                                             var tIds = change.Tours.Select(b => b.Id).ToArray();
                                                                                             // The estate's tour id list is replaced by exactly
                                                                                             // the ids in this change, before the badges
                                                                                             // themselves are merged.
                                                                                             hierarchy.SetTourIdsForEstate(change.EstateId, tIds);

                                                                                             foreach (var tour in change.Tours)
                                                                                                 UpdateTourBadge(tour);
                                                                                         }

                                                                                         // Failed tour pulls are ignored, leaving the
                                                                                         // hierarchy and tour repository unchanged.
                                                                                         if (eitherChange.TryGetLeft(out var problem))
                                                                                             return;
                                                                                     });

            this.server.ObserveChangeOfToursOfAnyUserEstate.Subscribe(
                                                                      (eitherChange) =>
                                                                          {
                                                                              if(eitherChange.TryGetRight(out var change))
                                                                              {   
                                                                                  var tIds = change.Tours.Select(b => b.Id).ToArray();
                                                                                  hierarchy.SetTourIdsForEstate(change.EstateId, tIds);

                                                                                  foreach (var tour in change.Tours)
                                                                                      UpdateTourBadge(tour);
                                                                              }

                                                                              if (eitherChange.TryGetLeft(out var problem))
                                                                                  return;
                                                                          });

        }

        /// <summary>
        /// Reads the stored tour once. If it exists, the server badge is merged into it; otherwise
        /// the server badge is stored as received. The handler is async, so the size pull after a
        /// merge continues after Subscribe has returned.
        /// </summary>
        private void UpdateTourBadge(TourBadge theirTour)
        {
            this.tourRepo
                .GetTour(theirTour.Id)
                .Take(1)
                .Subscribe(
                           async (eitherTour) =>
                               {
                                   if (eitherTour.TryGetRight(out var ourTour))
                                   {
                                       if (TryUpdateBadge(ourTour, theirTour, out var updatedTour))
                                       {
                                           // The merged badge is stored before the size pull.
                                           // Until that pull completes, the Deprecated status with
                                           // a total of 0 is what the repository holds.
                                           this.tourRepo.SetTour(updatedTour);
                                           await this.PullUpdateSizeIfTourIsDeprecated(updatedTour);
                                       }
                                   }
                                   else
                                   {
                                       this.tourRepo.SetTour(theirTour);
                                   }
                               });
        }

        /// <summary>
        /// Fills in the total size of a Deprecated tour from the server's file list. Any failure or
        /// status change ends it without writing.
        /// </summary>
        private async UniTask PullUpdateSizeIfTourIsDeprecated(TourBadge tour)
        {
            if(!(tour.PersistenceStatus is TourPersistenceStatus.Deprecated deprecated))
                return;

            var eitherFiles = await this.server.GetFilesOfTour(tour.Id, 90000);
            if(!eitherFiles.TryGetRight(out var files))
                return;

            // The tour is read again after the file request because its stored status can change
            // while the request is pending. The write below happens only if the tour is still
            // Deprecated.
            var eitherOur = await this.tourRepo
                                      .GetTour(tour.Id)
                                      .Take(1)
                                      .ToUniTask();

            if(!eitherOur.TryGetRight(out var our))
                return;

            if(!(our.PersistenceStatus is TourPersistenceStatus.Deprecated currentDeprecated))
                return;
                
            // Keeps downloaded bytes from the badge re-read and takes the total from the file
            // list.
            this.tourRepo.SetTour(
                                  our.CopyWithChangedStatus(new TourPersistenceStatus.Deprecated(our.PersistenceStatus.DownloadedBytes, files.TotalSize)));

        }

        /// <summary>
        /// Decides what to store for a server badge. It returns false with no result when the badge
        /// equals the stored one. Otherwise the server data wins and the local persistence status
        /// is kept. The exception is an Offline tour whose update time differs: it becomes
        /// Deprecated with its downloaded bytes and a total of 0 until the size pull replaces the
        /// total. For example, Offline with 500 downloaded bytes and a differing update time gives
        /// Deprecated(500, 0).
        /// </summary>
        private static bool TryUpdateBadge(TourBadge our, TourBadge their, out TourBadge result)
        {
            if (our.Equals(their))
            {
                result = default(TourBadge);
                return false;
            }

            if (our.PersistenceStatus is TourPersistenceStatus.Offline offline && TourBadge.CompareUpdated(our, their) != 0)
            {
                result = their.CopyWithChangedStatus(new TourPersistenceStatus.Deprecated(offline.DownloadedBytes, 0));
            }
            else
            {
                result = their.CopyWithChangedStatus(our.PersistenceStatus);
            }
            return true;
        }

        /// <summary>
        /// Only issues the two estate pulls. The tour pulls follow from the estate subscriptions.
        /// </summary>
        public void Execute()
        {
            this.RefreshPortfolioEstates();
            this.RefreshUserEstates();
        }

        private bool IsAuthValid() => auth.Credentials.Value != null;

        /// <summary>
        /// Casts the nullable credentials to their value, so call it only after IsAuthValid has
        /// returned true.
        /// </summary>
        private Credentials UnboxCredentials() => (Credentials) auth.Credentials.Value;

        public void RefreshPortfolioEstates()
        {
            // The response is delivered to ObservePortfolioEstates, which stores the estates and
            // pulls their tours.
            this.server.Execute(new ServerApiCommand.PullPortfolioEstates());
        }

        private void RefreshPortfolioTours(IEnumerable<int> estateIds)
        {
            foreach (var estateId in estateIds)
            {
                this.server.Execute(new ServerApiCommand.PullToursOfPortfolioEstate(estateId));
            }
        }

        public void RefreshUserEstates()
        {
            var credentials = this.auth.Credentials.Value;
            // Without credentials nothing is requested, so the user hierarchy keeps whatever it
            // held.
            if (credentials == null)
                return;
            Debug.Log("Запрошено обновление UserEstates");
            // The response arrives through ObserveUserEstates.
            this.server.Execute(new ServerApiCommand.PullUserEstates(credentials.Value));
        }

        private void RefreshUserTours(IEnumerable<int> estateIds)
        {
            // Credentials are checked once here and then read again for each estate's command.
            if (!IsAuthValid())
                return;
            foreach (var estateId in estateIds)
            {
                this.server.Execute(new ServerApiCommand.PullToursOfUserEstate(estateId, UnboxCredentials()));
            }
        }
    }
}
