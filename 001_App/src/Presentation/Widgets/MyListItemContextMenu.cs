/*
 * Context menu for one list item. A toggle shows or hides the menu panel, ActionOne downloads the
 * tour or cancels the running download, and ActionTwo starts play. Download processes are kept in
 * a repository under their tour id, so a widget created later finds a running process in Start and
 * shows its status. ActionOne holds a single click subscription at a time, kept in actionOne and
 * swapped between Download and Cancel modes. The status text follows the process's Status, which
 * is polled every frame.
 */
using App.Gateways;
using Domain.Contracts.TourContent;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Playing;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace App.Presentation.Widgets {
    public class MyListItemContextMenu : MonoBehaviour {
        [SerializeField] private MyListItemWidget item;

        [SerializeField] private GameObject contextMenu;

        [SerializeField] private Button toggleContextMenu;

        [SerializeField] private Button ActionOne;
        [SerializeField] private Text ActionOneText;
        
        [SerializeField] private Button ActionTwo;
        
        [SerializeField] private TextMeshProUGUI Status;

        [Inject] private DownloadTourUseCase downloadTourUseCase;
        [Inject] private LaunchTourUseCase launcher;
        [Inject] private UltimateUiController ultimateUiController;
        [Inject] private IsDemoTourService IsDemoTourService;
        [Inject] private PatchProcessRepository processRepository;

        /// <summary>
        /// The process this widget displays. It stays null until a download starts here or one is
        /// found in the repository.
        /// </summary>
        private IPatchProcess attachedProcess;

        /// <summary>
        /// A canceled, finished or faulted process does not block a new download.
        /// </summary>
        public bool IsProcessing => attachedProcess != null && !attachedProcess.IsCanceled()
                                    && attachedProcess.Status != PatchTaskStatus.Success && attachedProcess.Status != PatchTaskStatus.Faulted;

        /// <summary>
        /// The tour id is the sibling item widget's key, which SetItemData assigns.
        /// </summary>
        private int TourId => item.key;

        private void Start() {
            toggleContextMenu.OnClickAsObservable().Subscribe(unit => {
                // Toggles the panel by flipping activeSelf.
                contextMenu.SetActive(!contextMenu.gameObject.activeSelf);
            });

            SetActionOneToDownload();

            ActionTwo.OnClickAsObservable().Subscribe((unit) => {
                PlayOffline();
            });

            // This runs after ActionOne is set to Download. If the found process is Processing,
            // the status handler switches ActionOne to Cancel.
            var attachedIfAvailable = AttachProcessIfAvailable();
            Debug.Log($"Attached : {attachedIfAvailable} {TourId}");
        }

        /// <summary>
        /// The current ActionOne subscription. It is disposed before each replacement, so a single
        /// click never runs both modes.
        /// </summary>
        public System.IDisposable actionOne;
        
        private void SetActionOneToDownload() {
            actionOne?.Dispose();
            ActionOneText.text = "Download";
            // The demo check is awaited before Download runs. If a process is still running,
            // Download returns without starting another one, and ActionOne still switches to
            // Cancel for the attached process.
            actionOne = ActionOne.OnClickAsObservable().Subscribe(async (unit) => {
                var isDemoTour = await IsDemoTourService.Execute(TourId);
                Download(isDemoTour);
                SetActionOneToCancel();
            });
        }

        private void SetActionOneToCancel() {
            actionOne?.Dispose();
            ActionOneText.text = "Cancel";
            actionOne = ActionOne.OnClickAsObservable().Subscribe(unit => {
                // Cancel mode is entered only after Download runs or when an attached process
                // reports Processing. In both cases attachedProcess is already set.
                attachedProcess.Cancel();
                SetActionOneToDownload();
            });
        }

        private void Download(bool isDemo) {
            if (IsProcessing)
                return;

            // Demo tours start through a separate download path.
            var process = isDemo ? downloadTourUseCase.ExecuteForDemo(TourId) : downloadTourUseCase.Execute(TourId);
            // Stored under the tour id so that AttachProcessIfAvailable in a later widget can find
            // it.
            processRepository.Set(TourId, process);

            AttachProcess(process);
        }

        private bool AttachProcessIfAvailable() {
            var process = processRepository.Get(TourId);
            if (process == null)
                return false;

            AttachProcess(process);

            return true;
        }

        private void AttachProcess(IPatchProcess process) {
            attachedProcess = process;

            // ObserveEveryValueChanged polls Status every frame. It emits the current value first
            // and then each change.
            process.ObserveEveryValueChanged(x => x.Status)
                .Subscribe(( status ) => {
                    Debug.Log($"Tour {TourId} Patch Status : {status}");
                    switch (status) {
                        case PatchTaskStatus.Success:
                            // This clears only the local variable captured by the closure, not
                            // attachedProcess. IsProcessing is false anyway once the status is
                            // Success.
                            process = null;
                            Status.text = "Success";
                            break;
                        case PatchTaskStatus.Pending:
                            Status.text = "Pending";
                            break;
                        case PatchTaskStatus.Faulted:
                            Status.text = process.FaultCause.Message;
                            break;
                        case PatchTaskStatus.Processing:
                            // A new progress subscription is made on each entry into Processing,
                            // and each tick writes Current/Max, for example 3/10. Ticks after the
                            // status leaves Processing are skipped, so they do not overwrite the
                            // final status text.
                            process.ObserveEveryValueChanged(x => x.Current).Subscribe(i => {
                                if (process.Status != PatchTaskStatus.Processing) return;

                                Status.text =
                                    $"{process.Current}/{process.Max}";
                            });
                            SetActionOneToCancel();
                            break;
                        case PatchTaskStatus.Canceled:
                            Status.text = "Canceled";
                            break;
                        default:
                            // Any status outside the five listed values throws inside the
                            // subscriber.
                            throw new System.ArgumentOutOfRangeException(nameof(status), status, null);
                    }
                });
        }

        private void PlayOffline() {
            // The launch plays the tour offline when it is in the cache.
            ultimateUiController.IntentToPlay(TourId);
        }
    }
}
