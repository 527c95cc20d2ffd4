/*
 * Shows toasts from the presenter as prefab instances stacked by the VerticalSorter. While the
 * view is shown, each state that holds a toast becomes a new element, tracked both in a list and
 * in the sorter. An element is removed and destroyed when it reports that its fade-out has ended.
 * Hiding the view tears down every live element at once, drops the state subscription and clears
 * the presenter's toast.
 */
using System;
using System.Collections.Generic;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Toast
{
    public class ToastView : BaseView
    {
        [SerializeField]
        private ToastViewElement toastPrefab;
        [SerializeField]
        private VerticalSorter toastSorter;

        [Inject]
        private ToastPresenter toastPresenter;

        private readonly CompositeDisposable disposable = new();
        /// <summary>
        /// We are keeping references to toasts so that they can be immediately destroyed
        /// when the view is hidden.
        /// </summary>
        private readonly List<ToastViewElement> toasts = new();
        
        public override void Show()
        {
            Subscribe(toastPresenter.State);
        }

        public override void Hide()
        {
            // The handler is detached before ImmediatelyHide. The cancelled element then cannot
            // call OnHideToast and remove itself from the list while ForEach is iterating over it.
            toasts.ForEach(element =>
            {
                toastSorter.Remove(element);
                element.onHide -= OnHideToast;
                element.ImmediatelyHide();
                Destroy(element.gameObject);
            });
            toasts.Clear();
            
            Unsubscribe();
            toastPresenter.Dispatch(new ToastIntent.ShowToast(null));
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<ToastState> obs)
        {
            obs.Subscribe(Render)
                .AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        protected void Render(ToastState state)
        {
            if (state == null || state.Toast == null)
            {
                return;
            }

            ShowToast(state.Toast);
            // Replaces the state with a null toast right after use, which Render skips. The toast
            // just shown therefore does not stay as the presenter's current state.
            toastPresenter.Dispatch(new ToastIntent.ShowToast(null));
        }

        private void ShowToast(Toast toast)
        {
            // Set runs before Show, so the element starts transparent with its content ready.
            // Adding it to the sorter snaps it to zero and moves older toasts up.
            var element = Instantiate(toastPrefab, toastSorter.transform);
            element.Set(toast);
            element.Show(toast.durationInSeconds);
            toasts.Add(element);
            toastSorter.Add(element);
            element.onHide += OnHideToast;
        }

        private void OnHideToast(ToastViewElement element)
        {
            toastSorter.Remove(element);
            element.onHide -= OnHideToast;
            toasts.Remove(element);
            Destroy(element.gameObject);
        }
    }
}
