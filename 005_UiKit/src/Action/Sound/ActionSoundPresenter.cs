using Core;
using Core.TourModules.ActionModule;
using UiKit.Base;
using UniRx;

namespace UiKit.Action.Sound
{
    public abstract class ActionSoundIntent : IIntent
    {
        /// <summary>Sent on a close click, on Hide and when the sound has ended.</summary>
        public class Close : ActionSoundIntent { }
    }

    /// <summary>
    /// The sound action that plays (null: none) and the tour whose audio it interrupts.
    /// </summary>
    public class ActionSoundState : IState
    {
        public readonly ITourObject TourObject;
        public readonly ActionSound ActionSound;

        public ActionSoundState(ITourObject tourObject, ActionSound actionSound)
        {
            TourObject = tourObject;
            ActionSound = actionSound;
        }
    }

    /// <summary>
    /// Keeps the sound state in step with sound actions, close requests and the launched tour; a
    /// new tour (or none) ends the sound.
    /// </summary>
    public class ActionSoundPresenter : Presenter<ActionSoundState, ActionSoundIntent, IActionSoundInteractor>
    {
        public ActionSoundPresenter(IActionSoundInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(new ActionSoundState(null, null));
            interactor.ActionSoundAsObservable().Subscribe(sound => SetState(new ActionSoundState(State.Value.TourObject, sound)));
            interactor.TourObjectAsObservable().Subscribe(tour => SetState(new ActionSoundState(tour, null)));
            intents.OfType<ActionSoundIntent, ActionSoundIntent.Close>()
                .Subscribe(_ => SetState(new ActionSoundState(State.Value.TourObject, null)));
        }
    }
}
