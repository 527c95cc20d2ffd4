/*
 * Sets a caption text, and its home button calls the injected UI controller's lobby intent when
 * clicked.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace App.Presentation.Minimap
{
    public class VrMinimapChin : MonoBehaviour
    {
        [SerializeField] private Button homeButton;
        [SerializeField] private TextMeshProUGUI caption;

        [Inject] private UltimateUiController ultimateUiController;

        public string Caption { set => caption.text = value; }

        private void Awake()
        {
            // The injected controller is only read when a click happens, so injection just has to
            // finish before the first click.
            homeButton
                .OnClickAsObservable()
                .Subscribe(unit => ultimateUiController.IntentToLobby());
        }
    }
}
