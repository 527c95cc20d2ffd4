/*
 * Runs one context menu shared by all tour badges. Instance finds it in the scene the first time
 * it is used. Attach moves the menu to a point, binds it to one badge's TourBadgeExtraBehaviour,
 * and drives its three buttons from that badge's ExtraStat stream. Launch and delete are wired
 * once in Start. The middle button's handler is swapped for each status through SetMidButton. The
 * menu hides itself on the next release of the left mouse button.
 */
using System;
using Domain.Entities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.BadgesComponents
{
    public class TourBadgeContextMenu : MonoBehaviour
    {
        /// <summary>
        /// Cached after the first scene lookup, so FindObjectOfType runs only while this is null.
        /// </summary>
        private static TourBadgeContextMenu instance;
        [SerializeField] private Button launch;
        [SerializeField] private TextMeshProUGUI launchText;
        [SerializeField] private Button act;
        [SerializeField] private TextMeshProUGUI actText;
        [SerializeField] private Button delete;
        [SerializeField] private TextMeshProUGUI deleteText;
        private TourBadgeExtraBehaviour extra;
        private IDisposable actsub;
        private IDisposable statsub;

        public static TourBadgeContextMenu Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<TourBadgeContextMenu>();
                    // The first lookup also switches on the first child, so the menu's content is
                    // visible whenever the root is shown.
                    instance.transform.GetChild(0).gameObject.SetActive(true);
                }
                return instance;
            }
        }

        public void Attach(Vector3 position, TourBadgeExtraBehaviour ex)
        {
            this.gameObject.SetActive(true);
            
            transform.position = position;
            extra = ex;
            // Captions are localized again on every Attach. The middle caption is set per status
            // in SetMidButton.
            deleteText .text = Localization.Localized(R.MenuDelete);
            launchText.text  = Localization.Localized(R.MenuLaunch);
            
            // Take(1) ends the watcher after the first left-button release, so each Attach adds
            // one single-use hide.
            Observable.EveryUpdate().Where(_=> Input.GetMouseButtonUp(0)).Take(1)
                .Subscribe(_ => { this.gameObject.SetActive(false); });

            // The subscription to the badge attached before is disposed first, so only this
            // badge's status sets the buttons.
            statsub?.Dispose();
            // Top, middle and bottom stand for the launch, act and delete buttons. For example,
            // AvailableForUpdate enables launch, makes the middle button an "update" that runs
            // DownloadThis, and enables delete. Offline shows an "offline" caption on a disabled
            // middle button with a no-op handler.
            statsub = extra.ExtraStat.Subscribe(status =>
            {
                switch (status)
                {  
                    case TourBadgeExtraBehaviour.ExtraStatus.None:
                        SetActiveTopButton(false);
                        SetActiveMidButton(false);
                        SetActiveBottomButton(false);
                        break;
                    case TourBadgeExtraBehaviour.ExtraStatus.AvailableForDownload:
                        SetActiveTopButton(true);
                        SetMidButton((unit => { extra.DownloadThis.Execute();}),Localization.Localized(R.MenuDownload));
                        SetActiveBottomButton(false);
                        break;
                    case TourBadgeExtraBehaviour.ExtraStatus.AvailableForUpdate:
                        SetActiveTopButton(true);
                        SetMidButton(unit => { extra.DownloadThis.Execute();},Localization.Localized(R.MenuUpdate));
                        SetActiveBottomButton(true);
                        break;
                    case TourBadgeExtraBehaviour.ExtraStatus.Offline:
                        SetActiveTopButton(true);
                        SetMidButton(unit => { }, Localization.Localized(R.MenuOffline), false);
                        SetActiveBottomButton(true);
                        break;
                    case TourBadgeExtraBehaviour.ExtraStatus.AnyProcess:
                        SetActiveTopButton(false);
                        SetMidButton(unit => { extra.StopThis.Execute();}, Localization.Localized(R.MenuAbort));
                        SetActiveBottomButton(false);

                        break;
                    default:
                        // A status outside the enum throws inside the subscription callback.
                        throw new ArgumentOutOfRangeException(nameof(status), status, null);
                }


            });
        }

        /// <summary>
        /// Disposing the earlier click subscription keeps exactly one handler on the act button.
        /// Without it, a badge that went from AvailableForDownload to AnyProcess would both
        /// download and stop on one click.
        /// </summary>
        public void SetMidButton(Action<Unit>u, string caption,bool active = true)
        {
            actText.text = caption;
            actsub?.Dispose();
            actsub = act.OnClickAsObservable().Subscribe(u);
            SetActiveMidButton(active);
        }

        /// <summary>
        /// Disabled buttons stay visible. They only stop taking clicks and fade the caption to 0.3
        /// alpha, and alpha goes back to 1 when enabled.
        /// </summary>
        public static void SetActiveButton(Button btn,TextMeshProUGUI text, bool active)
        {
            btn.interactable = (active);
            var color = text.color;
            color.a = active ? 1f : 0.3f;
            text.color = color;
        }
        public void SetActiveTopButton(bool active)
        {
            SetActiveButton(launch,launchText,active);
        }
        public void SetActiveMidButton(bool active)
        {
            SetActiveButton(act,actText,active);
        }
        public void SetActiveBottomButton(bool active)
        {
            SetActiveButton(delete,deleteText,active);
        }

        void Start()
        {
            // These handlers read extra at click time, so they always act on the badge attached
            // most recently.
            launch.OnClickAsObservable().Subscribe(unit => extra.LaunchThisOnline.Execute());
            delete.OnClickAsObservable().Subscribe(unit => extra.DeleteThis.Execute());
        }
    }
}
