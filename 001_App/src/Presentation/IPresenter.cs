/*
 * Presenter contract: Dispatch takes intents, and State exposes the current state as a
 * ReactiveProperty.
 */
using App.Intent;
using App.State;
using UniRx;
using UiKit.Base;

namespace App.Presentation
{
    public interface IPresenter<TState, TIntent>
        where TState : IState
        where TIntent : IIntent
    {
        void Dispatch(TIntent intent);

        ReactiveProperty<TState> State { get; }
    }
}
