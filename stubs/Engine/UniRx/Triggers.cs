// Stand-in for UniRx.Triggers: MonoBehaviours that turn Unity messages (pointer events, Update)
// into streams, and ObservableTriggerExtensions.UpdateAsObservable, which adds the trigger on
// demand. A trigger's streams complete when its GameObject is destroyed.
using System;
using System.Reactive;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        private void OnDestroy() => RaiseOnCompletedOnDestroy();

        protected abstract void RaiseOnCompletedOnDestroy();

        /// <summary>The stream of a trigger, made when first asked for.</summary>
        private protected static IObservable<T> Stream<T>(ref Subject<T> subject) => subject ??= new Subject<T>();
    }

    public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
    {
        private Subject<PointerEventData> onPointerDown;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => onPointerDown?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerDownAsObservable() => Stream(ref onPointerDown);

        protected override void RaiseOnCompletedOnDestroy() => onPointerDown?.OnCompleted();
    }

    public class ObservablePointerClickTrigger : ObservableTriggerBase, IPointerClickHandler
    {
        private Subject<PointerEventData> onPointerClick;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => onPointerClick?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerClickAsObservable() => Stream(ref onPointerClick);

        protected override void RaiseOnCompletedOnDestroy() => onPointerClick?.OnCompleted();
    }

    public class ObservablePointerEnterTrigger : ObservableTriggerBase, IPointerEnterHandler
    {
        private Subject<PointerEventData> onPointerEnter;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => onPointerEnter?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerEnterAsObservable() => Stream(ref onPointerEnter);

        protected override void RaiseOnCompletedOnDestroy() => onPointerEnter?.OnCompleted();
    }

    public class ObservablePointerExitTrigger : ObservableTriggerBase, IPointerExitHandler
    {
        private Subject<PointerEventData> onPointerExit;

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) => onPointerExit?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerExitAsObservable() => Stream(ref onPointerExit);

        protected override void RaiseOnCompletedOnDestroy() => onPointerExit?.OnCompleted();
    }

    /// <summary>Sends Unit in each of its Update calls (while the object is active and the trigger enabled).</summary>
    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        private Subject<Unit> update;

        private void Update() => update?.OnNext(Unit.Default);

        public IObservable<Unit> UpdateAsObservable() => Stream(ref update);

        protected override void RaiseOnCompletedOnDestroy() => update?.OnCompleted();
    }

    public static class ObservableTriggerExtensions
    {
        /// <summary>Unit once a frame, in the component's GameObject's Update; completes when it is destroyed.</summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null) return System.Reactive.Linq.Observable.Empty<Unit>();
            var go = component.gameObject;
            var trigger = go.GetComponent<ObservableUpdateTrigger>() ?? go.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
