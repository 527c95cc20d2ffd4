/*
 * Contract for notice text: observe its value or replace it.
 */
using System;
using UiKit.Base;
using UniRx;

namespace App.Ui.Notice
{
    public interface INoticeInteractor : IInteractor
    {
        IObservable<string> TextAsObservable();

        void ChangeText(string text);
    }
}
