/*
 * Plain data for one toast: an optional icon, the text, an optional button label and click action,
 * the kind and the display time. The static factories build text-only toasts, with errors
 * defaulting to two seconds and info to five.
 */
using System;
using UnityEngine;

namespace UiKit.Toast
{
    public class Toast
    {
        public const float Short = 2f;
        public const float Long = 5f;

        public Sprite icon;
        public string text;
        public string buttonText;
        /// <summary>
        /// Receives a callback from the view. Calling it starts the toast's fade-out, so the action
        /// decides when the toast is dismissed.
        /// </summary>
        public System.Action<System.Action> buttonAction;
        public Type type;

        public static Toast ErrorToast(string text, float durationInSec = Short) => new()
        {
            text = text,
            type = Type.ERROR,
            durationInSeconds = durationInSec
        };
        
        public static Toast InfoToast(string text, float durationInSec = Long) => new()
        {
            text = text,
            type = Type.INFO,
            durationInSeconds = durationInSec
        };

        public float durationInSeconds = Short;

        public enum Type
        {
            INFO,
            ERROR
        }
    }
}
