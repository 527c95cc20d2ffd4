/*
 * Writes the application version into the sibling TextMeshPro label once, then removes this
 * component.
 */
using TMPro;

using UnityEngine;

namespace App.Presentation
{
    public class AppVersionText : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<TextMeshProUGUI>().text = Application.version;
            Destroy(this);
        }
    }
}
