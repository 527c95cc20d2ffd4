/*
 * Runs update checks and user choices through AppUpdateUseCase and reports each check result on
 * one subject, as either a CheckUpdateProblem or an UpdateInfo. A check first asks whether an
 * update exists. If so, it fetches the info; otherwise it emits NotAvailableUpdate. Any exception
 * in either step becomes ExceptionCheckUpdate. Skip and Update act directly and emit nothing.
 */
using System;
using UniRx;
using Domain.Entities;
using Domain.UseCases;
using UiKit.Base;
using UnityEngine;
using Zenject;

namespace App.Ui.Update {

    public class UpdateInteractor : IUpdateInteractor {
        private readonly AppUpdateUseCase updateUseCase;
        private Subject<Either<CheckUpdateProblem, UpdateInfo>> subject = new Subject<Either<CheckUpdateProblem, UpdateInfo>>();

        public UpdateInteractor(AppUpdateUseCase updateUseCase) {
            this.updateUseCase = updateUseCase;
        }

        /// <summary>
        /// Returns to the caller at the first await, so results can only be observed through
        /// UpdateAsObservable.
        /// </summary>
        public async void CheckForUpdate() {
            try {
                bool check = await updateUseCase.CheckForUpdate();
                if (check) {
                    UpdateInfo info = await updateUseCase.GetUpdateInfo();
                    subject.OnNext(Either<CheckUpdateProblem, UpdateInfo>.From(info));
                }
                else {
                    subject.OnNext(Either<CheckUpdateProblem, UpdateInfo>.From(new CheckUpdateProblem.NotAvailableUpdate()));
                }
            }
            catch (Exception e) {
                subject.OnNext(Either<CheckUpdateProblem, UpdateInfo>.From(new CheckUpdateProblem.ExceptionCheckUpdate()));
            }
        }

        public void Skip() {
            updateUseCase.SkipCurrentUpdate();
        }

        public void Update(string url) {
            Application.OpenURL(url);
        }
        
        public IObservable<Either<CheckUpdateProblem, UpdateInfo>> UpdateAsObservable() {
            return subject;
        }
    }
}
