/*
 * Serializable pair that ties a ButtonsBarEnum value to a GameObject.
 */
using System;
using UnityEngine;

namespace App.View
{
    [Serializable]
    public class ButtonBar
    {
        public ButtonsBar.ButtonsBarEnum type;
        public GameObject obj;
    }
}
