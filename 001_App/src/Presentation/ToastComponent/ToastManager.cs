using UnityEngine;

namespace App.Presentation.ToastComponent
{
    /// <summary>
    /// The scene's toast controller, which shows every toast.
    /// </summary>
    public static class ToastManager
    {
        private static ToastController instance;

        public static ToastController Instance => instance != null ? instance : instance = Object.FindObjectOfType<ToastController>();
    }
}
