using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace UiKit.Utils
{
    /// <summary>
    /// A TMP dropdown whose options and chosen index are set from code; OnValueChanged reports
    /// each change of the chosen index.
    /// </summary>
    public class Dropdown : MonoBehaviour
    {
        [SerializeField] private TMP_Dropdown dropdown;

        public event Action<int> OnValueChanged;

        public List<TMP_Dropdown.OptionData> Options
        {
            get => dropdown.options;
            set => dropdown.options = value;
        }

        public int Value
        {
            set => dropdown.value = value;
        }

        private void Awake()
        {
            dropdown.onValueChanged.AddListener(index => OnValueChanged?.Invoke(index));
        }
    }
}
