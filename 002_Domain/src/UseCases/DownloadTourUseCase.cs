/*
 * Starts a tour download by building a PatchRequest that bundles repositories, a path evaluator
 * and file storage, then handing it to PatchTourContentUseCase. That use case queues the request
 * and returns an IPatchProcess the caller uses for tracking. Execute uses the default bindings.
 * ExecuteForDemo swaps in the "Demo" local repositories, demo remote badge repository, demo path
 * evaluator and demo storage, but keeps the regular remote files and meta repositories.
 */
using Domain.Contracts;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Contracts.TourContent;
using Domain.Dto;
using Domain.Templates;
using Domain.UseCases.TourContentHandling.Dowloader;
using Zenject;

namespace Domain.UseCases
{
    public class DownloadTourUseCase : IUseCase<int, IPatchProcess>
    {
        /// <summary>
        /// Both methods submit to this one instance, so normal and demo downloads wait in the same
        /// queue and run one after another.
        /// </summary>
        [Inject] private PatchTourContentUseCase patchTour;

        [Inject] private ILocalTourBadgesRepository localTourBadgesRepository;
        [Inject] private ILocalTourFilesRepository localTourFilesRepository;
        [Inject] private ILocalTourMetaRepository localTourMetaRepository;
        [Inject] private IRemoteTourBadgesRepository remoteTourBadgesRepository;
        [Inject] private IRemoteTourFilesRepository remoteTourFilesRepository;
        [Inject] private IRemoteTourMetaRepository remoteTourMetaRepository;

        /// <summary>
        /// These are the demo counterparts, resolved by the Zenject id "Demo"; there are no demo
        /// bindings for the remote files or meta repositories.
        /// </summary>
        [Inject(Id = "Demo")] private ILocalTourBadgesRepository demoLocalTourBadgesRepository;
        [Inject(Id = "Demo")] private ILocalTourFilesRepository demo_localTourFilesRepository;
        [Inject(Id = "Demo")] private ILocalTourMetaRepository demo_localTourMetaRepository;
        [Inject(Id = "Demo")] private IRemoteTourBadgesRepository demoRemoteTourBadgesRepository;
        [Inject] private IPersistencePathsEvaluator persistencePathsEvaluator;
        [Inject(Id = "Demo")] private IPersistencePathsEvaluator demo_persistencePathsEvaluator;

        [Inject] private IStorageForFiles storageForFiles;
        [Inject(Id = "Demo")] private IStorageForFiles demo_storageForFiles;

        /// <summary>
        /// Returns immediately with a process in the Pending state; the caller follows Status,
        /// Current and Max, or calls Cancel on it.
        /// </summary>
        public IPatchProcess Execute(int tourId)
        {
            var patchRequest = new PatchRequest
            {
                Id = tourId,
                LocalTourBadgesRepository = localTourBadgesRepository,
                LocalTourFilesRepository = localTourFilesRepository,
                LocalTourMetaRepository = localTourMetaRepository,
                RemoteTourBadgesRepository = remoteTourBadgesRepository,
                RemoteTourFilesRepository = remoteTourFilesRepository,
                RemoteTourMetaRepository = remoteTourMetaRepository,
                PathsEvaluator = persistencePathsEvaluator,
                StorageForFiles = storageForFiles
            };

            return patchTour.Execute(patchRequest);
        }

        /// <summary>
        /// Local persistence, badge listing, paths and storage are separated for the demo, while
        /// file and meta downloads use the same remote repositories as Execute.
        /// </summary>
        public IPatchProcess ExecuteForDemo(int tourId)
        {
            var patchRequest = new PatchRequest
            {
                Id = tourId,
                LocalTourBadgesRepository = demoLocalTourBadgesRepository,
                LocalTourFilesRepository = demo_localTourFilesRepository,
                LocalTourMetaRepository = demo_localTourMetaRepository,
                RemoteTourBadgesRepository = demoRemoteTourBadgesRepository,
                RemoteTourFilesRepository = remoteTourFilesRepository,
                RemoteTourMetaRepository = remoteTourMetaRepository,
                PathsEvaluator = demo_persistencePathsEvaluator,
                StorageForFiles = demo_storageForFiles
            };

            return patchTour.Execute(patchRequest);
        }
    }
}
