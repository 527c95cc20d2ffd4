/*
 * Contract for the buttons bar: observable states for headset presence, VR mode, fullscreen,
 * volume and dollhouse intent, plus commands that change each of them and refresh headset
 * presence.
 */
using System;
using Core.TourModules.DollhouseModule;
using UiKit.Base;

namespace App.Ui.ButtonsBar
{
    public interface IButtonsBarInteractor : IInteractor
    {
        IObservable<bool> HasVR();
        IObservable<bool> IsVR();
        IObservable<bool> IsFullscreen();
        IObservable<int> Volume();
        IObservable<bool> IsDollhouseIntent(DollhouseModule dollhouseModule);
        void UpdateHasHeadset();
        void ChangeFullScreen();
        void ChangeTVVR();
        void SetVolume(int value);
        void ChangeDollhouse(DollhouseModule dollhouseModule);
    }
}
