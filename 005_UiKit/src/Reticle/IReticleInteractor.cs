/*
 * Contract for the reticle: methods change its position, hit object, VR flag and layer, change its
 * type or disable it, alongside observables of reticle info, type and disable events.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Reticle {
	public interface IReticleInteractor : IInteractor {
		void ChangePosition(ReticleState.IPosition position, ReticleState.ReticleObject hit, bool isVR, int layer);
		void ChangeType(ReticleState.ReticleType type);
		void Disable();
		IObservable<ReticleInfo> PositionAsObservable();
		IObservable<ReticleState.ReticleType> TypeAsObservable();
		IObservable<Unit> DisableAsObservable();
	}
}
