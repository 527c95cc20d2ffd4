using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation
{
    /// <summary>
    /// A modal window with a title and a close button around one content frame.
    /// </summary>
    public class ModalComponent : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Button closeButton;

        public readonly ReactiveCommand Close = new ReactiveCommand();

        public void SetTitle(string text) => title.text = text;

        private void Awake()
        {
            closeButton.OnClickAsObservable().Subscribe(_ => Close.Execute()).AddTo(this);
        }

        /// <summary>
        /// The content of a modal; the modal is the window it sits in.
        /// </summary>
        public abstract class ModalContent : MonoBehaviour
        {
            [SerializeField] protected ModalComponent modal;
        }
    }
}
