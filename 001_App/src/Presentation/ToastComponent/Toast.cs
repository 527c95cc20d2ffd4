/*
 * Describes one toast message (icon, text, optional button and its action, type and duration) and
 * hands it to ToastManager.Instance for display; ErrorToast builds an error toast with only text
 * and duration set.
 */
using System;
using UnityEngine;

namespace App.Presentation.ToastComponent
{
    public class Toast
    {
        public const float Short = 2;
        public const float Long = 5;
        
        public enum Type
        {
            INFO,
            ERROR
        } 
        
        /// <summary>
        /// Icon of toast. Nullable
        /// </summary> 
        public Sprite icon;
        
        /// <summary>
        /// Text of toast
        /// </summary>
        public string text;

        public string buttonText;

        /// <summary>
        /// Receives a callback as its argument; ToastView passes its Hide method, so the action can
        /// close the toast itself.
        /// </summary>
        public Action<Action> buttonAction;
        
        public Type type;

        public float durationInSeconds = Short;
        
        public void Show()
        {
            ToastManager.Instance.Show(this, durationInSeconds);
        }

        public static Toast ErrorToast(string text, float durationInSec = Short) =>
            new Toast
            {
                text = text,
                type = Type.ERROR,
                durationInSeconds = durationInSec
            };
    }
}
