/*
 * Reports no interruptions: the returned Observable.Never stream never emits or completes.
 */
using System;
using UniRx;
using UiKit.Loading;

namespace CompositionRoot
{
    public class LoadingInteractorStub : ILoadingInteractor
    {
        public IObservable<bool> InterruptionObservable()
        {
            return Observable.Never<bool>();
        }
    }
}
