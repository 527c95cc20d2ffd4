using System.Collections.Generic;
using Domain.Entities;
using UiKit.Action.ToggleOverlay;
using UiKit.Base;
using UniRx;

namespace UiKit.Overlay
{
    /// <summary>
    /// The overlays of the launched tour (null: none) in the language of the settings. Show is off
    /// in the dollhouse; HiddenBut, once a toggle-overlay action has run, holds the actions of the
    /// overlay that ran it, which alone stays shown.
    /// </summary>
    public class OverlayState : IState
    {
        public readonly Dictionary<string, Core.TourModules.OverlayModule.Overlay> Overlays;
        public readonly string Lang;
        public readonly bool Show;
        public readonly string[] HiddenBut;

        public OverlayState(Dictionary<string, Core.TourModules.OverlayModule.Overlay> overlays, bool show, string[] hiddenBut)
        {
            Overlays = overlays;
            Lang = Configuration.Value<string>(Cfg.Lang);
            Show = show;
            HiddenBut = hiddenBut;
        }
    }

    /// <summary>
    /// Runs the actions of the overlays clicked, and keeps the overlay state in step with the tour,
    /// the dollhouse, the settings and the toggle-overlay actions (a second toggle shows them all
    /// again, as does the next tour).
    /// </summary>
    public class OverlayPresenter : Presenter<OverlayState, OverlayIntent, IOverlayInteractor>
    {
        private string[] clicked;

        public OverlayPresenter(IOverlayInteractor interactor, IToggleOverlayInteractor toggleOverlayInteractor) : base(interactor)
        {
            toggleOverlayInteractor.ActionToggleAsObservable()
                .Subscribe(_ => SetState(new OverlayState(State.Value.Overlays, State.Value.Show, State.Value.HiddenBut == null ? clicked : null)));
        }

        protected override void Bind()
        {
            SetState(new OverlayState(null, true, null));
            interactor.OverlaysAsObservable().Subscribe(overlays => SetState(new OverlayState(overlays, State.Value.Show, null)));
            interactor.ShowAsObservable().Subscribe(show => SetState(new OverlayState(State.Value.Overlays, show, State.Value.HiddenBut)));
            interactor.ChangedSettingsAsObservable().Subscribe(_ => SetState(new OverlayState(State.Value.Overlays, State.Value.Show, State.Value.HiddenBut)));
            intents.OfType<OverlayIntent, OverlayIntent.Action>().Subscribe(intent =>
            {
                clicked = intent.actions;
                interactor.ExecuteAction(intent.actions, intent.position);
            });
            intents.OfType<OverlayIntent, OverlayIntent.Reset>().Subscribe(_ => interactor.ResetOverlays());
            intents.OfType<OverlayIntent, OverlayIntent.ChangeOverlayElements>().Subscribe(intent => interactor.ChangeOverlayElements(intent.Elements));
        }
    }
}
