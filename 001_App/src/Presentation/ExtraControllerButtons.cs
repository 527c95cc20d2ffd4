/*
 * Wires two buttons. Back asks the injected UI controller to go to the lobby. The other button
 * replaces its child Text label with a random entry from words, which holds the same word with its
 * capital letter in a different place.
 */
using App.Presentation;
using UniRx;


namespace App.Presentation
{
    using TMPro;
    using UnityEngine.UI;
    using UnityEngine;

    public class ExtraControllerButtons : MonoBehaviour
    {
        [SerializeField] private Button backButton;

        [SerializeField] private Button nothingButton;

        [Zenject.Inject] private UltimateUiController ultimateUiController;

        readonly string[] words = {
            "Ничего",
            "нИчего",
            "ниЧего",
            "ничЕго",
            "ничеГо",
            "ничегО",
        };

        private void Start()
        {
            backButton
                .OnClickAsObservable()
                .Subscribe(unit => ultimateUiController.IntentToLobby());

            nothingButton
                .OnClickAsObservable()
                .Subscribe(unit =>
                {
                    // Random.Range with integer arguments excludes the upper bound, so the index
                    // runs from 0 to words.Length - 1.
                    nothingButton
                        .GetComponentInChildren<Text>()
                        .text = words[Random.Range(0, words.Length)];
                }); 
        }
    }
}
