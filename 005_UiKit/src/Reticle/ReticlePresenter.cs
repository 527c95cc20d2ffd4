/*
 * Holds the reticle's state as immutable ReticleState values and changes it only through a round
 * trip. Intents are routed by subclass to the interactor, and the interactor's streams call
 * SetState with a state derived from the current one. Bind sets the disabled state before
 * subscribing, so the first update has a state to derive from.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.Reticle
{
    public class ReticlePresenter : Presenter<ReticleState, ReticleIntent, IReticleInteractor>
    {
        public ReticlePresenter(IReticleInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(ReticleState.CreateDisableState());

            interactor.PositionAsObservable().Subscribe(ChangePosition);
            interactor.TypeAsObservable().Subscribe(ChangeType);
            interactor.DisableAsObservable().Subscribe(Disable);
            
            intents.Where(intent => intent is ReticleIntent.ChangePosition).Select(intent => (ReticleIntent.ChangePosition)intent).Subscribe(ChangePositionIntent);
            intents.Where(intent => intent is ReticleIntent.ChangeType).Select(intent => (ReticleIntent.ChangeType)intent).Subscribe(IntentChangeType);
            intents.Where(intent => intent is ReticleIntent.DisableReticle).Select(intent => (ReticleIntent.DisableReticle)intent).Subscribe(IntentDisable);
        }

        private void ChangePositionIntent(ReticleIntent.ChangePosition obj)
        {
            interactor.ChangePosition(obj.Position, obj.Hit, obj.IsVR, obj.Layer);
        }

        private void IntentChangeType(ReticleIntent.ChangeType obj)
        {
            interactor.ChangeType(obj.Type);
        }

        private void IntentDisable(ReticleIntent.DisableReticle obj)
        {
            interactor.Disable();
        }
        
        private void ChangePosition(ReticleInfo info)
        {
            SetState(ReticleState.ChangePosition(info.IsVR, info.Position, info.ReticleObject, info.Layer, State.Value));
        }
        
        private void ChangeType(ReticleState.ReticleType type)
        {
            SetState(ReticleState.ChangeType(type, State.Value));
        }

        private void Disable(Unit _)
        {
            // A null Position marks the state that CreateDisableState builds, so an already
            // disabled reticle gets no new state.
            if (State.Value.Position == null)
            {
                return;
            }

            // Disabling also resets Type to regular, Hit to world and Layer to 0, the defaults
            // that the parameterless constructor leaves.
            SetState(ReticleState.CreateDisableState());
        }
    }
}
