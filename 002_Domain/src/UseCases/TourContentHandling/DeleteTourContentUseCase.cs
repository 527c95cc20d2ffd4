/*
 * Removes a downloaded tour's files by running the content patcher with an empty remote file list
 * against the local file list, then resets the tour's badge to Online. The work is awaited inline
 * instead of going through the PatchTourContentUseCase queue. The returned PatchProcess is already
 * marked Success when the caller gets it. ExecuteAsync and ExecuteAsyncForDemo differ only in
 * which local repositories, path evaluator and storage they pass to PureExecute.
 */
using System;
using Domain.Contracts;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Contracts.TourContent;
using Domain.Dto;
using Domain.Entities;
using Domain.Templates;
using Domain.UseCases.TourContentHandling.Dowloader;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases.TourContentHandling
{
    public class DeleteTourContentUseCase : IAsyncUseCase<int, IPatchProcess>
    {
        [Inject] private IContentPatcher patcher;

        [Inject] private ILocalTourBadgesRepository localTourBadgesRepository;
        [Inject] private ILocalTourFilesRepository localTourFilesRepository;

        [Inject] private IPersistencePathsEvaluator pathsEvaluator;
        [Inject] private IStorageForFiles storageForFiles;

        [Inject(Id = "Demo")] private ILocalTourBadgesRepository demoLocalTourBadgesRepository;
        [Inject(Id = "Demo")] private ILocalTourFilesRepository demoLocalTourFilesRepository;

        [Inject(Id = "Demo")] private IPersistencePathsEvaluator demoPathsEvaluator;

        [Inject(Id = "Demo")] private IStorageForFiles demoStorageForFiles;

        /// <summary>
        /// Loads the badge by tour id, sets its state to Online and saves it, so a tour whose files
        /// were removed no longer shows as Offline.
        /// </summary>
        private static async UniTask UpdateTourPreviewStatusToOnline(
            int tourId,
            ILocalTourBadgesRepository localTourBadgesRepository)
        {
            var localBadge = await localTourBadgesRepository.GetByTourId(tourId);
            localBadge.State = TourBagdeState.Online;
            localTourBadgesRepository.SaveTour(localBadge);
        }

        public UniTask<IPatchProcess> ExecuteAsync(int tourId)
        {
            return PureExecute(tourId, patcher, localTourFilesRepository, localTourBadgesRepository, pathsEvaluator,
                storageForFiles);
        }

        public UniTask<IPatchProcess> ExecuteAsyncForDemo(int tourId)
        {
            return PureExecute(tourId, patcher, demoLocalTourFilesRepository, demoLocalTourBadgesRepository,
                demoPathsEvaluator, demoStorageForFiles);
        }

        private static async UniTask<IPatchProcess> PureExecute(
            int tourId,
            IContentPatcher patcher,
            ILocalTourFilesRepository localTourFilesRepository,
            ILocalTourBadgesRepository localTourBadgesRepository,
            IPersistencePathsEvaluator pathsEvaluator,
            IStorageForFiles storageForFiles)
        {
            // Only Id is set, because the patcher is called directly below with explicit arguments
            // rather than reading them from the request.
            var patchRequest = new PatchRequest
            {
                Id = tourId
            };
            var patchProcess = new PatchProcess(patchRequest);
            // No handler is attached to this progress object, so patch progress does not reach
            // callers.
            var progress = new Progress<int>();
            
            // With no stored files, nothing is patched and the badge is left unchanged, yet the
            // result still reports Success.
            if (!await localTourFilesRepository.Has(tourId))
            {
                UnityEngine.Debug.Log("Нет файлов для текущего тура в хранилище");
                patchProcess.Status = PatchTaskStatus.Success;
                return patchProcess;
            }

            var localTourFiles = await localTourFilesRepository.Get(tourId);
            // The remote list comes first and is empty, while the current local files come second,
            // so the patch describes going from the present files to none.
            var contentPatch = new ContentPatch(tourId, new TourFile[] { }, localTourFiles);
            // The token belongs to a process that the caller receives only after this method
            // finishes, so the caller cannot cancel it during the patch.
            await patcher.PatchAsync(contentPatch, progress, patchProcess.GetCancellationToken(), pathsEvaluator,
                storageForFiles);

            // If the patcher throws, this step and the Success status are skipped, and the
            // exception propagates through the returned task.
            await UpdateTourPreviewStatusToOnline(tourId, localTourBadgesRepository);

            patchProcess.Status = PatchTaskStatus.Success;
            return patchProcess;
        }
    }
}
