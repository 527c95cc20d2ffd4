using System;
using UniRx;

namespace UiKit.Reticle
{
    /// <summary>
    /// Subjects are hot and do not replay. A subscriber sees only events sent after it subscribes.
    /// </summary>
    public class ReticleInteractor : IReticleInteractor
    {
        private readonly Subject<ReticleInfo> positionSubject = new Subject<ReticleInfo>();
        private readonly Subject<ReticleState.ReticleType> typeSubject = new Subject<ReticleState.ReticleType>();
        private readonly Subject<Unit> disableSubject = new Subject<Unit>();
        
        private const float crossDurationInSeconds = 0.5f;

        public void ChangePosition(ReticleState.IPosition position, ReticleState.ReticleObject hit, bool isVR, int layer)
        {
            positionSubject.OnNext(new ReticleInfo(position, hit, isVR, layer));
        }

        /// <summary>
        /// Each cross starts its own timer that nobody cancels. Crosses 0.3 s apart emit regular at
        /// 0.5 s and 0.8 s, so the second cross shows for only 0.2 s.
        /// </summary>
        public void ChangeType(ReticleState.ReticleType type)
        {
            typeSubject.OnNext(type);
            if (type == ReticleState.ReticleType.cross)
            {
                Observable.Timer(TimeSpan.FromSeconds(crossDurationInSeconds))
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
