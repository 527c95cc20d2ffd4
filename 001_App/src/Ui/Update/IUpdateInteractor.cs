/*
 * Update-flow contract: check for an update, then apply it from a URL or skip it, observing either
 * a problem or the update info.
 */
using System;
using UiKit.Base;

namespace App.Ui.Update
{
    public interface IUpdateInteractor : IInteractor
    {
        IObservable<global::Domain.Entities.Either<CheckUpdateProblem, global::Domain.Entities.UpdateInfo>>
            UpdateAsObservable();

        void CheckForUpdate();

        void Update(string url);

        void Skip();
    }
}
