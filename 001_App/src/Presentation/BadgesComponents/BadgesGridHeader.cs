/*
 * Shows a title on the badges grid header and exposes its button clicks as a stream. The title is
 * write-only, and each read of Click builds a new observable from the button.
 */
using System;
using TMPro;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.BadgesComponents
{
    public class BadgesGridHeader : MonoBehaviour
    {
        public string Title
        {
            set => title.text = value;
        }
        
        [SerializeField] TextMeshProUGUI title;
        
        [SerializeField]  Button clickableArea;

        public IObservable<Unit> Click => clickableArea.OnClickAsObservable();
    }
}
