/*
 * Supplies the notice text stream. One subject is fed by explicit ChangeText calls, and also
 * automatically with localized R.DefaultHrefString text whenever an executed action is an
 * ActionHref while the display mode is VrMode.
 */
using System;
using App.Domain.UseCases;
using Core.TourModules.ActionModule;
using Domain.UseCases.ActionCases;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Domain.Entities;
using Zenject;

namespace App.Ui.Notice {
    public class NoticeInteractor : INoticeInteractor {
        private Subject<string> subject = new Subject<string>();
        /// <summary>
        /// Localized at each emission rather than once, so the text uses the language current at
        /// that moment.
        /// </summary>
        private readonly R tag = R.DefaultHrefString;


        /// <summary>
        /// CombineLatest emits nothing until both streams have produced a value, and it
        /// re-evaluates the last action whenever the display mode changes too.
        /// </summary>
        public NoticeInteractor(GetDisplayMode getDisplayMode, ExecuteActionUseCase executeActionUseCase) {
            executeActionUseCase.ExecuteAsObservable()
                .CombineLatest(getDisplayMode.Observe(), (action, mode) => {
                    Debug.Log($"!!!!!!!!!!!{action.Item1.GetType()}  :   {mode}");
                    return action.Item1 is ActionHref && Equals(ChangeDisplayMode.DisplayMode.VrMode, mode);
                })
                .Where(value => value)
                .Subscribe(value => {
                    subject.OnNext(Localization.Localized(tag));
                });
        }


        public void ChangeText(string text) {
            subject.OnNext(text);
        }
        
        public IObservable<string> TextAsObservable() {
            return subject;
        }
    }
}
