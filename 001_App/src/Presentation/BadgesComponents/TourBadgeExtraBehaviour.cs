/*
 * Drives a tour badge's download button. BindTourBadge sets the starting status from the badge's
 * state. Start wires the commands so that a click downloads, or cancels while a patch process
 * runs, and every ExtraStat change swaps the button's icon and click action. A download first
 * reuses a live process from the PatchProcessRepository before starting a new one, demo or normal,
 * and then follows that process's status and progress. Progress saved on cancel is shown again
 * whenever the badge returns to offering download.
 */
using System;
using App.Gateways;
using Domain.Contracts.TourContent;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Playing;
using Domain.UseCases.TourContentHandling;
using Domain.Utils;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Debug = UnityEngine.Debug;

namespace App.Presentation.BadgesComponents
{
    public class TourBadgeExtraBehaviour : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private ProgressButtonsIconBundle iconBundle;

        [SerializeField]
        private GameObject progressButtonContainer;

        [SerializeField]
        private ProgressButton progressButton;

        [SerializeField]
        private TourBadgeContextMenu ctxMenu;


        [Inject]
        private DownloadTourUseCase downloadTourUseCase;

        [Inject]
        private LaunchTourUseCase launcher;

        [Inject]
        private PatchProcessRepository processRepository;

        [Inject]
        private IsDemoTourService IsDemoTourService;

        /// <summary>
        /// Set by BindTourBadge. Every command, repository lookup and stored progress entry is
        /// keyed by it.
        /// </summary>
        public int tourId;

        /// <summary>
        /// Holds the last attached process and stays set after that process ends, which is why
        /// IsProcessing also checks its status.
        /// </summary>
        [CanBeNull] public IPatchProcess attachedProcess;

        /// <summary>
        /// These commands are subscribed in Start. Executing one with no subscriber yet does
        /// nothing.
        /// </summary>
        public ReactiveCommand LaunchThisOnline = new ReactiveCommand();
        public ReactiveCommand DownloadThis = new ReactiveCommand();
        public ReactiveCommand StopThis = new ReactiveCommand();
        public ReactiveCommand DeleteThis = new ReactiveCommand();

        /// <summary>
        /// Starts at None, the enum's default value.
        /// </summary>
        public ReactiveProperty<ExtraStatus> ExtraStat = new ReactiveProperty<ExtraStatus>();

        [Inject]
        private UltimateUiController uiCtrl;

        [Inject]
        private DeleteTourContentUseCase del;

        /// <summary>
        /// The one armed click subscription. Arming again disposes it first, so only one action
        /// waits on the button.
        /// </summary>
        private IDisposable click;


        public void BindTourBadge(TourBadge badge)
        {
            tourId = badge.Id;
            // Synchronized leaves ExtraStat as it was. Every state ends by arming the button for
            // download, Offline included.
            switch (badge.State)
            {
                case TourBagdeState.AvailableForDownload:
                    ExtraStat.Value = ExtraStatus.AvailableForDownload;
                    break;

                case TourBagdeState.Offline:
                    progressButtonContainer.SetActive(false);
                    ExtraStat.Value = ExtraStatus.Offline;
                    break;

                case TourBagdeState.NewVersionAvalable:
                    progressButton.Icon = iconBundle.deprecated;
                    ExtraStat.Value = ExtraStatus.AvailableForUpdate;
                    break;

                case TourBagdeState.Synchronized:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            ClickAsDownload();
        }


        /// <summary>
        /// A process that was attached and later cancelled, or has ended, no longer counts as
        /// running.
        /// </summary>
        public bool IsProcessing => attachedProcess != null && !attachedProcess.IsCanceled()
                                    && attachedProcess.Status != PatchTaskStatus.Success && attachedProcess.Status != PatchTaskStatus.Faulted;

        /// <summary>
        /// The ExtraStat subscriptions receive the current value at once, so a status set by
        /// BindTourBadge before Start still updates the button here.
        /// </summary>
        private void Start()
        {
            LaunchThisOnline.Subscribe(unit =>
            {
                uiCtrl.IntentToPlay(tourId);
            });


            // The demo check is awaited first, and Download then picks the demo or the normal use
            // case.
            DownloadThis.Subscribe(async unit => { Download(await IsDemoTourService.Execute(tourId)); });


            StopThis.Subscribe(_ =>
            {
                // Uses attachedProcess, which AttachProcess sets before it switches to the status
                // that arms the cancel click.
                attachedProcess.Cancel();
                // The shown percent is saved, so the download state below restores it on the
                // progress button.
                TourBadgeExtraBehaviourProgressStorage.Set(tourId, progressButton.Progress);
                ExtraStat.Value = ExtraStatus.AvailableForDownload;
            });

            DeleteThis.Subscribe(async unit =>
            {
                // The demo check picks the deletion path. Stored progress is cleared afterwards
                // and the badge goes back to offering download.
                if (await IsDemoTourService.Execute(tourId))
                {
                    await del.ExecuteAsyncForDemo(tourId);
                }
                else
                {
                    await del.ExecuteAsync(tourId);
                }

                TourBadgeExtraBehaviourProgressStorage.Del(tourId);
                ExtraStat.Value = ExtraStatus.AvailableForDownload;
            });

            // Download and update both show the container again (Offline hides it), restore the
            // stored progress and re-arm the click for download.
            ExtraStat.Where(x => x == ExtraStatus.AvailableForDownload || x == ExtraStatus.AvailableForUpdate)
                .Subscribe(status =>
                {
                    progressButtonContainer.SetActive(true);
                    progressButton.Icon = iconBundle.download;
                    progressButton.Progress = TourBadgeExtraBehaviourProgressStorage.Get(tourId);
                    ClickAsDownload();
                });

            // While a process runs, the button shows pause and its next click cancels.
            ExtraStat.Where(x => x == ExtraStatus.AnyProcess).Subscribe(status =>
            {
                progressButton.Icon = iconBundle.pause;
                ClickAsCancel();
            });
        }


        private void Download(bool isDemo)
        {
            // Does nothing while the attached process still counts as running.
            if (IsProcessing) return;

            // A live process already stored for this tour is followed instead of starting another
            // one.
            if (AttachProcessIfAvailable())
            {
                return;
            }

            IPatchProcess process = isDemo ? downloadTourUseCase.ExecuteForDemo(tourId) : downloadTourUseCase.Execute(tourId);
            // AttachProcessIfAvailable found no live process for this tour, so Set does not throw
            // here.
            processRepository.Set(tourId, process);
            AttachProcess(process);
        }

        public enum ExtraStatus
        {
            None,
            AvailableForDownload,
            AvailableForUpdate,
            Offline,
            AnyProcess
        }

        /// <summary>
        /// Take(1) makes each arming good for one click only; the next status change has to arm it
        /// again, in place of any arming still waiting.
        /// </summary>
        private void ClickAsCancel()
        {
            click?.Dispose();
            click = progressButton.Click.Take(1).Subscribe(x => { StopThis.Execute(); });
        }

        private void ClickAsDownload()
        {
            click?.Dispose();
            click = progressButton.Click.Take(1).Subscribe(_ => { DownloadThis.Execute(); });
        }

        private bool AttachProcessIfAvailable()
        {
            // Fails fast if injection has not filled the repository.
            ModestTree.Assert.IsNotNull(processRepository);
            // Get returns null for a finished process as well as a missing one, so both lead to a
            // new download.
            IPatchProcess process = processRepository.Get(tourId);
            if (process is null) return false;
            AttachProcess(process);
            return true;
        }

        private void AttachProcess([NotNull] IPatchProcess process)
        {
            // Shows the running state at once, before the status stream reports anything.
            ExtraStat.Value = ExtraStatus.AnyProcess;
            attachedProcess = process;
            // ObserveEveryValueChanged checks Status every frame and also emits the first value,
            // so the current status is handled straight away.
            process.ObserveEveryValueChanged(x => x.Status).Subscribe(status =>
            {
                Debug.Log($"Tour {tourId} Patch Status : {status}");
                switch (status)
                {
                    case PatchTaskStatus.Nothing:

                        // Clears only the variable this handler captured; attachedProcess still
                        // holds the process.
                        process = null;
                        progressButtonContainer.SetActive(false);
                        ExtraStat.Value = ExtraStatus.Offline;


                        break;
                    case PatchTaskStatus.Inited:
                        progressButton.Icon = iconBundle.download;
                        ExtraStat.Value = ExtraStatus.AvailableForDownload;

                        break;
                    case PatchTaskStatus.Preparing:
                        break;
                    case PatchTaskStatus.Processing:
                        
                        // Each time Processing is seen, a new watcher on Current is subscribed.
                        // Skip(1) drops its first value and Distinct drops repeats.
                        ExtraStat.Value = ExtraStatus.AnyProcess;
                        {
                            process.ObserveEveryValueChanged(x => x.Current).Skip(1).Distinct()
                                .Subscribe(i =>
                                {
                                    // Values that arrive after the process has left Processing are
                                    // ignored.
                                    if (process.Status != PatchTaskStatus.Processing) return;
                                    // The percentage is computed in float and then truncated: a
                                    // Current of 37 and a Max of 120 give 30.8, shown as 30.
                                    int progress = (int) ((float) process.Current / process.Max * 100);

                                    if (progress == 0)
                                    {
                                        Debug.Log("Zero");
                                    }

                                    progressButton.Progress = progress;
                                });
                        }
                        break;
                    // Like Inited, this returns the badge to offering download.
                    case PatchTaskStatus.Interrupted:
                        progressButton.Icon = iconBundle.download;
                        ExtraStat.Value = ExtraStatus.AvailableForDownload;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(status), status, null);
                }
            });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A right click opens the shared context menu for this badge.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                // Projects the pointer's screen position onto the badge's rectangle plane, as seen
                // by the main camera.
                RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform) transform,
                    eventData.position, Camera.main, out var p);
                // Moves the point 5% of the way toward the camera so the menu sits in front of the
                // badge. For example, a point 2 units away ends up 1.9 units away.
                p += (Camera.main.transform.position - p) * .05f;
                TourBadgeContextMenu.Instance.Attach(p, this);
            }
        }
    }
}
