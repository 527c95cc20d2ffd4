using System;
using UniRx;

namespace UiKit.Base
{
    public interface IState
    {
    }

    public interface IIntent
    {
    }

    public interface IInteractor
    {
    }

    /// <summary>
    /// Binds itself on construction: Bind subscribes to the interactor and to the intents that
    /// views send through Dispatch, and reduces them into State.
    /// </summary>
    public abstract class Presenter<TState, TIntent, TInteractor> : IPresenter<TState, TIntent>
        where TState : IState
        where TIntent : IIntent
    {
        protected readonly TInteractor interactor;

        private readonly Subject<TIntent> intentSubject = new Subject<TIntent>();

        protected IObservable<TIntent> intents => intentSubject;

        public ReactiveProperty<TState> State { get; } = new ReactiveProperty<TState>();

        protected Presenter(TInteractor interactor)
        {
            this.interactor = interactor;
            Bind();
        }

        protected abstract void Bind();

        protected void SetState(TState state) => State.Value = state;

        public void Dispatch(TIntent intent) => intentSubject.OnNext(intent);
    }
}
