/*
 * Tracks three kinds of view, each taken from the view provider under this transform: one current
 * screen, a stack of windows and a list of panels. Switching screens hides and closes every window
 * and panel first. Windows act as a stack where only the top one is shown: showing a type already
 * in the stack moves it to the top, and closing the top reveals the window below. Panels are
 * independent, and ShowPanel opens at most one per type.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace App.View {
    public class UIController : MonoBehaviour {
        [Inject] 
        private App.ViewProvider.IViewProvider viewProvider;

        /// <summary>
        /// Last element is the top, visible window.
        /// </summary>
        private readonly List<BaseView> openedWindows = new List<BaseView>();
        private readonly List<BaseView> openedPanel = new List<BaseView>();

        private BaseView currentScreen;

        public void SwitchToScreen<T>() where T : BaseView
        {
            // Also returns when the current screen is a subclass of T.
            if (currentScreen != null && currentScreen is T) {
                return;
            }

            if (currentScreen != null) {
                currentScreen.Hide();
                viewProvider.Close(currentScreen);
            }

            CloseAllOpenedWindows();
            CloseAllOpenedPanel();
            currentScreen = viewProvider.GetView<T>(transform);
            currentScreen.Show();
        }
        
        /// <summary>
        /// If the top window is already a T, nothing changes; otherwise the top is hidden before a
        /// T is shown.
        /// </summary>
        public void ShowWindow<T>() where T : BaseView {
            if (openedWindows.Count > 0) {
                var currentWindow = openedWindows[openedWindows.Count - 1];
                if (currentWindow is T) {
                    return;
                }

                currentWindow.Hide();
            }

            // Reuses an existing T by moving it to the top. The loop returns right after Remove
            // and Add, so the enumerator is never advanced over the changed list.
            foreach (var window in openedWindows) {
                if (window is T) {
                    window.Show();
                    openedWindows.Remove(window);
                    openedWindows.Add(window);
                    return;
                }
            }

            var newWindow = viewProvider.GetView<T>(transform);
            newWindow.Show();
            openedWindows.Add(newWindow);
        }

        public void CloseWindow<T>(T window) where T : BaseView {
            window.Hide();
            viewProvider.Close(window);
            // The check runs before removal. Closing the top window shows the next one down;
            // closing a lower window, or the only one, shows nothing new.
            if (openedWindows.Count > 1 && openedWindows[openedWindows.Count - 1] == window) {
                openedWindows[openedWindows.Count - 2].Show();
            }
            openedWindows.Remove(window);


        }

        /// <summary>
        /// An existing panel of type T, or of a subclass, blocks opening another; that panel is not
        /// shown again.
        /// </summary>
        public void ShowPanel<T>() where T : BaseView {
            foreach (var window in openedPanel) {
                if (window is T) {
                    return;
                }
            }

            var newWindow = viewProvider.GetView<T>(transform);
            newWindow.Show();
            openedPanel.Add(newWindow);
        }

        public bool IsShowPnel<T>() where T : BaseView {
            foreach (var window in openedPanel) {
                if (window is T) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works on panels not in the list too: Remove then returns false, and the panel is still
        /// hidden and closed.
        /// </summary>
        public void ClosePanel<T>(T panel) where T : BaseView {
            openedPanel.Remove(panel);
            panel.Hide();
            viewProvider.Close(panel);
        }

        /// <summary>
        /// Each window is hidden and handed back to the provider before the list is emptied.
        /// </summary>
        public void CloseAllOpenedWindows() {
            foreach (var window in openedWindows) {
                window.Hide();
                viewProvider.Close(window);
            }

            openedWindows.Clear();
        }

        public void CloseAllOpenedPanel() {
            foreach (var window in openedPanel) {
                window.Hide();
                viewProvider.Close(window);
            }

            openedPanel.Clear();
        }
    }
}
