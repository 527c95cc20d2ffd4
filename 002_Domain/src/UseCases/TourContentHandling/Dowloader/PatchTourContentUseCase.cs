/*
 * Runs tour content patches one at a time through a FIFO queue. Execute wraps each request in a
 * PatchProcess and enqueues it, starting the chain only when the queue was empty. MoveNext patches
 * the head, records any exception on it via Fail, dequeues it and recurses to the next item. Each
 * run first builds a ContentPatch from the badge state and the remote and local file lists. It
 * then runs the patcher, copies the remote raw meta into local storage and marks the badge
 * Offline. Failures at each stage are logged and rethrown as a MessageException carrying a
 * stage-specific resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Contracts.TourContent;
using Domain.Dto;
using Domain.Entities;
using Domain.Templates;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases.TourContentHandling.Dowloader
{
    public class PatchTourContentUseCase : IUseCase<PatchRequest, IPatchProcess>
    {
        [Inject] private IContentPatcher patcher;

        /// <summary>
        /// The head of the queue is the process being patched; it stays queued until it finishes,
        /// which is how Execute tells whether a chain is already running.
        /// </summary>
        private readonly Queue<IPatchProcess> PatchRequestsQueue;

        [Inject]
        public PatchTourContentUseCase()
        {
            PatchRequestsQueue = new Queue<IPatchProcess>();
        }

        public IPatchProcess Execute(PatchRequest message)
        {
            var request = new PatchProcess(message);
            PatchRequestsQueue.Enqueue(request);

            // A count of 1 means the queue was empty before this enqueue, so no chain is active; a
            // request that arrives while another runs makes the count 2 and simply waits.
            if (PatchRequestsQueue.Count == 1)
            {
                MoveNext();
            }

            return request;
        }

        /// <summary>
        /// Nothing awaits this method, so every exception from a run is caught here and stored on
        /// that run's process instead of propagating.
        /// </summary>
        private async void MoveNext()
        {
            if (PatchRequestsQueue.Count < 1)
            {
                return;
            }

            var currentPatchTask = PatchRequestsQueue.Peek();

            try
            {
                await DoPatchAsync(currentPatchTask);
            }
            catch (Exception exception)
            {
                currentPatchTask.Fail(exception);
            }
            finally
            {
                // The process is removed only after its run ends, which keeps the count above zero
                // during the patch so that Execute does not start a second chain.
                PatchRequestsQueue.Dequeue();
                MoveNext();
            }
        }

        private async UniTask DoPatchAsync(IPatchProcess patchProcess)
        {
            // A process cancelled while it waited in the queue fails here, before any repository
            // is touched.
            if (patchProcess.IsCanceled())
            {
                throw new MessageException(R.TourPatchingIsCanceled);
            }

            var patch = await GeneratePatch(patchProcess);

            // Checked again because a cancellation can arrive while the patch is being generated.
            if (patchProcess.IsCanceled())
            {
                throw new MessageException(R.TourPatchingIsCanceled);
            }

            // Max is the number of files to download; for example, 10 files give Max 10.
            patchProcess.Max = patch.Download.Count();
            var progress = new Progress<int>();
            progress.ProgressChanged += (sender, i) =>
            {
                // With Max 10, a reported value of 3 sets Current to 7.
                patchProcess.Current = patchProcess.Max - i;
            };

            await Patch(patcher, patch, patchProcess, progress);
        }

        private static async UniTask Patch(
            IContentPatcher contentPatcher,
            ContentPatch contentPatch,
            IPatchProcess patchProcess,
            IProgress<int> progress)
        {
            try
            {
                // Status becomes Progress only here, after patch generation; until then it stays
                // Pending.
                patchProcess.Status = PatchTaskStatus.Progress;
                await contentPatcher.PatchAsync(contentPatch, progress, patchProcess.GetCancellationToken(),
                    patchProcess.Payload.PathsEvaluator, patchProcess.Payload.StorageForFiles);

                // Meta is saved and the badge marked Offline only after the patcher finishes, so a
                // failed or cancelled run leaves the badge as GeneratePatch left it.
                var remoteRawMeta =
                    await patchProcess.Payload.RemoteTourMetaRepository.GetRawById(patchProcess.Payload.Id);
                await patchProcess.Payload.LocalTourMetaRepository.SaveRawMetaForTour(patchProcess.Payload.Id,
                    remoteRawMeta);
                await patchProcess.Payload.LocalTourBadgesRepository.MarkTourAsOffline(patchProcess.Payload.Id);

                patchProcess.Status = PatchTaskStatus.Success;
            }
            catch (OperationCanceledException ec)
            {
                UnityEngine.Debug.Log($"DoPatchAsync() :: Патчинг тура {patchProcess.Payload.Id} отменен : \n {ec}");
                // Cancellation becomes a MessageException, and MoveNext's Fail then overwrites the
                // Canceled status with Faulted.
                throw new MessageException(R.TourPatchingIsCanceled);
            }
            catch (Exception ee)
            {
                UnityEngine.Debug.Log($"DoPatchAsync() :: Не удается пропатчить тур {patchProcess.Payload.Id} : \n {ee}");
                throw new MessageException(R.TourCannotBePatched);
            }
        }

        /// <summary>
        /// Unpacks the payload for the overload below and maps any failure, including a remote
        /// fetch error, to PatchCannotBeCreated.
        /// </summary>
        private static async UniTask<ContentPatch> GeneratePatch(IPatchProcess patchProcess)
        {
            var tourId = patchProcess.Payload.Id;
            try
            {
                var result = await GeneratePatch(
                    patchProcess.Payload.Id,
                    patchProcess.Payload.LocalTourBadgesRepository,
                    patchProcess.Payload.RemoteTourBadgesRepository,
                    patchProcess.Payload.LocalTourFilesRepository,
                    patchProcess.Payload.RemoteTourFilesRepository);

                UnityEngine.Debug.Log(result.ToString());

                return result;
            }
            catch (Exception ee)
            {
                UnityEngine.Debug.Log($"Не удается сформировать патч для тура {tourId} : \n {ee}");
                throw new MessageException(R.PatchCannotBeCreated);
            }
        }

        /// <summary>
        /// Chooses the patch from the local badge state and the two file lists. With no local files
        /// for the tour, only the remote files are used; otherwise both lists are passed, remote
        /// first.
        /// </summary>
        private static async UniTask<ContentPatch> GeneratePatch(
            int tourId,
            ILocalTourBadgesRepository localTourBadgesRepository,
            IRemoteTourBadgesRepository remoteTourBadgesRepository,
            ILocalTourFilesRepository localTourFilesRepository,
            IRemoteTourFilesRepository remoteTourFilesRepository)
        {
                UnityEngine.Debug.Log($"GeneratePatch({tourId}) :: Start");

                var localTourBadge = await localTourBadgesRepository.GetByTourId(tourId);

                // Offline is the state a successful run sets at its end, so an empty patch is
                // returned; the run still refreshes the meta and marks the badge Offline again.
                if (localTourBadge.State == TourBagdeState.Offline)
                {
                    return ContentPatch.GetEmpty(tourId);
                }

                // The reset is saved before any download, so if the download later fails the badge
                // shows Online rather than Deprecated.
                if (localTourBadge.State == TourBagdeState.Deprecated)
                {
                    localTourBadge.State = TourBagdeState.Online;
                    localTourBadgesRepository.SaveTour(localTourBadge);
                }
                
                IEnumerable<TourFile> remoteTourFiles;

                try
                {
                    remoteTourFiles = await remoteTourFilesRepository.Get(tourId);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log(e);
                    // The error is logged and rethrown unchanged; the wrapper above turns it into
                    // PatchCannotBeCreated.
                    throw;
                }

                if (!await localTourFilesRepository.Has(tourId))
                {
                    UnityEngine.Debug.Log("Нет файлов для текущего тура в хранилище");
                    return new ContentPatch(tourId, remoteTourFiles);
                }

                var localTourFiles = await localTourFilesRepository.Get(tourId);

                UnityEngine.Debug.Log($"GeneratePatch({tourId}) :: Finish");
                
                return new ContentPatch(tourId, remoteTourFiles, localTourFiles);
        }
    }
}
