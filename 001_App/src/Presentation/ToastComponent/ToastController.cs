/*
 * Creates a ToastView for each shown toast under the sorter's transform, fills and starts it, and
 * registers it with the sorter. When the view raises onHide, it is removed from the sorter, the
 * handler unsubscribes itself and the GameObject is destroyed.
 */
using UiKit.Toast;
using UnityEngine;

namespace App.Presentation.ToastComponent
{
    public class ToastController : MonoBehaviour
    {
        [SerializeField]
        private ToastView toastPrefab;

        [SerializeField]
        private VerticalSorter toastSorter;
        
        public void Show(Toast toast, float durationInSec)
        {
            var toastView = Instantiate(toastPrefab, toastSorter.transform);
            toastView.Set(toast);
            toastView.Show(durationInSec);
            toastSorter.Add(toastView);
            
            void handler()
            {
                toastSorter.Remove(toastView);
                toastView.onHide -= handler;
                Destroy(toastView.gameObject);
            }

            toastView.onHide += handler;
        }
    }
}
