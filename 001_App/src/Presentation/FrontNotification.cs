/*
 * Shows a message by writing it into the serialized TextMeshPro text.
 */
using UnityEngine;
using TMPro;

namespace App.Presentation
{
    public class FrontNotification : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text;
        public void Execute(string message)
        {
            text.text = message;
        }
    }
}
