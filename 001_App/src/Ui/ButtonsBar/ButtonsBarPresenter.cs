/*
 * Drives the buttons bar state from user intents and interactor streams. Bind starts with the
 * lobby state, routes each intent subclass to its own handler, and keeps fullscreen, VR-mode and
 * headset streams feeding the state for the presenter's lifetime. Entering a tour or the lobby
 * rebuilds the state from the current one and replaces the tour-only volume and dollhouse
 * subscriptions held in one shared CompositeDisposable. Every state change goes through SetState
 * with a builder that takes the current State.Value.
 */
using System;
using UiKit.Base;
using UiKit.Tools;
using UniRx;

namespace App.Ui.ButtonsBar
{
    public class ButtonsBarPresenter : Presenter<ButtonsBarState, ButtonsBarIntent, IButtonsBarInteractor>
    {
        /// <summary>
        /// Holds only the subscriptions tied to the current tour. The Bind subscriptions are not
        /// added here, so Clear leaves them running.
        /// </summary>
        private readonly CompositeDisposable disposable = new();

        public ButtonsBarPresenter(IButtonsBarInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Null is passed because no earlier state exists yet, while later lobby switches pass
            // the current state.
            SetState(ButtonsBarState.CreateLobbyState(null));
            
            // Each block filters the shared intent stream by subclass and casts, so an intent
            // reaches exactly one handler.
            intents
                .Where(intent => intent is ButtonsBarIntent.UpdateHasHeadset)
                .Select(intent => (ButtonsBarIntent.UpdateHasHeadset)intent)
                .Subscribe(UpdateHasHeadset);

            intents
                .Where(intent => intent is ButtonsBarIntent.ToLobby)
                .Select(intent => (ButtonsBarIntent.ToLobby)intent)
                .Subscribe(ToLobby);

            intents
                .Where(intent => intent is ButtonsBarIntent.ToToursPlayer)
                .Select(intent => (ButtonsBarIntent.ToToursPlayer)intent)
                .Subscribe(ToToursPlayer);

            intents
                .Where(intent => intent is ButtonsBarIntent.TVVRValue)
                .Select(intent => (ButtonsBarIntent.TVVRValue)intent)
                .Subscribe(ChangeTVVRValueIntent);

            intents
                .Where(intent => intent is ButtonsBarIntent.FullscreenValue)
                .Select(intent => (ButtonsBarIntent.FullscreenValue)intent)
                .Subscribe(ChangeFullscreenValueIntent);

            intents
                .Where(intent => intent is ButtonsBarIntent.DollhouseValue)
                .Select(intent => (ButtonsBarIntent.DollhouseValue)intent)
                .Subscribe(ChangeDollhouseValueIntent);

            intents
                .Where(intent => intent is ButtonsBarIntent.VolumeValue)
                .Select(intent => (ButtonsBarIntent.VolumeValue)intent)
                .Subscribe(ChangeVolumeValueIntent);

            interactor.IsFullscreen().Subscribe(value =>
                SetState(ButtonsBarState.ChangeFullscreenValue(State.Value, value)));
            
            interactor.IsVR().Subscribe(value =>
                SetState(ButtonsBarState.ChangeTVVRValue(State.Value, value)));
            
            interactor.HasVR().Subscribe(value =>
                SetState(ButtonsBarState.ChangeShowTVVR(State.Value, value)));
        }

        private void UpdateHasHeadset(ButtonsBarIntent.UpdateHasHeadset obj)
        {
            interactor.UpdateHasHeadset();
        }

        private void ToLobby(ButtonsBarIntent.ToLobby obj)
        {
            // Clearing first stops the previous tour's volume and dollhouse updates before the
            // state is rebuilt.
            disposable.Clear();
            SetState(ButtonsBarState.CreateLobbyState(State.Value));
        }

        private void ToToursPlayer(ButtonsBarIntent.ToToursPlayer obj)
        {
            disposable.Clear();
            SetState(ButtonsBarState.CreateToursPlayerState(State.Value, obj.TourObject, obj.HasAudio, obj.HasDollhouse, obj.Title));

            // Volume and dollhouse streams are subscribed only for tours that have them, so the
            // bar gets no updates for controls the tour lacks. For example, a tour with audio but
            // no dollhouse adds one subscription.
            if (obj.HasAudio)
            {
                interactor.Volume()
                    .Subscribe(value => SetState(ButtonsBarState.ChangeVolumeValue(State.Value, value)))
                    .AddTo(disposable);
            }

            if (obj.HasDollhouse)
            {
                interactor.IsDollhouseIntent(obj.TourObject.GetModule<Core.TourModules.DollhouseModule.DollhouseModule>())
                    .Subscribe(value => SetState(ButtonsBarState.ChangeDollhouseValue(State.Value, value)))
                    .AddTo(disposable);
            }
        }

        private void ChangeTVVRValueIntent(ButtonsBarIntent.TVVRValue obj)
        {
            interactor.ChangeTVVR();
        }

        private void ChangeFullscreenValueIntent(ButtonsBarIntent.FullscreenValue obj)
        {
            interactor.ChangeFullScreen();
        }

        private void ChangeVolumeValueIntent(ButtonsBarIntent.VolumeValue obj)
        {
            interactor.SetVolume(obj.Value);
        }

        private void ChangeDollhouseValueIntent(ButtonsBarIntent.DollhouseValue obj)
        {
            // The module comes from the current state, not from the intent, and the interactor
            // returns early when it is null.
            interactor.ChangeDollhouse(State.Value.DollhouseModule);
        }
    }
}
