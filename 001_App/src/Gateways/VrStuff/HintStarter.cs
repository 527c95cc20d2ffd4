using System.Collections.Generic;
using Domain.Entities;
using TMPro;
using UnityEngine;

namespace App.Gateways.VrStuff
{
    /// <summary>
    /// The hints of one controller: each a copy of the label showing its message, named by its key,
    /// at its offset from the controller and turned to the viewer; shown until DisableHints.
    /// </summary>
    public class HintStarter : MonoBehaviour
    {
        [SerializeField] private Hint[] hints;
        [SerializeField] private Billboard label;

        private readonly List<GameObject> shown = new List<GameObject>();

        public void EnableHints()
        {
            DisableHints();
            foreach (var hint in hints)
            {
                var copy = Instantiate(label, transform);
                copy.name = hint.key;
                copy.transform.localPosition = hint.Offset;
                copy.GetComponentInChildren<TMP_Text>(true).text = hint.Message.Localized();
                copy.gameObject.SetActive(true);
                shown.Add(copy.gameObject);
            }
        }

        public void DisableHints()
        {
            shown.ForEach(Destroy);
            shown.Clear();
        }
    }
}
