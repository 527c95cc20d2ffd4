/*
 * Implements the update interactor as a no-op: the update stream never emits or completes, and the
 * three commands do nothing.
 */
using System;
using App.Ui.Update;
using UniRx;
using Domain.Entities;

namespace CompositionRoot
{
    public class UpdateInteractorStub : IUpdateInteractor
    {
        public IObservable<Either<CheckUpdateProblem, UpdateInfo>> UpdateAsObservable()
        {
            return Observable.Never<Either<CheckUpdateProblem, UpdateInfo>>();
        }

        public void CheckForUpdate() {}
        public void Update(string url) {}
        public void Skip() {}
    }
}
