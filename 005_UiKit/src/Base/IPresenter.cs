/*
 * Presenter contract: views dispatch intents in and observe the reactive state coming out.
 */
using UniRx;

namespace UiKit.Base
{
    public interface IPresenter<TState, TIntent>
    where TState : IState
    where TIntent : IIntent
    {
        void Dispatch(TIntent intent);
        ReactiveProperty<TState> State { get; }
    }
}
