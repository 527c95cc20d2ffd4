/*
 * Shows the assigned tooltip view while the pointer is over the object and hides it when the
 * pointer leaves, using UniRx pointer triggers. Text only forwards the string to the view.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Presentation.TooltipComponents {
    public class Tooltip : MonoBehaviour {
        [SerializeField] private UniRx.Triggers.ObservablePointerEnterTrigger enter;
        [SerializeField] private UniRx.Triggers.ObservablePointerExitTrigger exit;

        [SerializeField] private TooltipView view;

        public string Text {
            set => view.Text = value;
        }

        /// <summary>
        /// The triggers are subscribed in Start, so the enter and exit trigger fields must already
        /// be assigned by then.
        /// </summary>
        private void Start() {

            enter.OnPointerEnterAsObservable().Subscribe(x => {
                view.gameObject.SetActive(true);
            });
            
            exit.OnPointerExitAsObservable().Subscribe(x => {
                view.gameObject.SetActive(false);
            });
        }

    }
}
