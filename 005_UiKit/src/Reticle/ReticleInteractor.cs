/*
 * Turns reticle commands into three UniRx subject streams that ReticlePresenter subscribes to.
 * Because one instance both takes the commands and publishes them, each call to ChangePosition,
 * ChangeType or Disable is echoed to every subscriber of the matching AsObservable. ChangeType
 * also keeps a single pending timer that switches a cross back to regular.
 */
using System;
using UniRx;

namespace UiKit.Reticle
{
    public class ReticleInteractor : IReticleInteractor
    {
        private readonly Subject<ReticleInfo> positionSubject = new Subject<ReticleInfo>();
        private readonly Subject<ReticleState.ReticleType> typeSubject = new Subject<ReticleState.ReticleType>();
        private readonly Subject<Unit> disableSubject = new Subject<Unit>();
        
        private const float crossDurationInSeconds = 0.5f;
        /// <summary>
        /// Holds only the timer of the latest cross; it is disposed before a new one starts, so an
        /// earlier cross cannot fire.
        /// </summary>
        private IDisposable crossTimer;

        public void ChangePosition(ReticleState.IPosition position, ReticleState.ReticleObject hit, bool isVR, int layer)
        {
            positionSubject.OnNext(new ReticleInfo(position, hit, isVR, layer));
        }

        /// <summary>
        /// Each cross starts its timer anew: crosses 0.3 s apart emit regular once, at 0.8 s.
        /// </summary>
        public void ChangeType(ReticleState.ReticleType type)
        {
            typeSubject.OnNext(type);
            // A non-cross type leaves a pending timer running, so regular still follows 0.5 s
            // after the last cross.
            if (type == ReticleState.ReticleType.cross)
            {
                crossTimer?.Dispose();
                crossTimer = Observable.Timer(TimeSpan.FromSeconds(crossDurationInSeconds))
                    .Subscribe(_ => typeSubject.OnNext(ReticleState.ReticleType.regular));
            }
        }

        public void Disable()
        {
            disableSubject.OnNext(Unit.Default);
        }

        public IObservable<ReticleInfo> PositionAsObservable()
        {
            return positionSubject;
        }

        public IObservable<ReticleState.ReticleType> TypeAsObservable()
        {
            return typeSubject;
        }

        public IObservable<Unit> DisableAsObservable()
        {
            return disableSubject;
        }
    }
}
