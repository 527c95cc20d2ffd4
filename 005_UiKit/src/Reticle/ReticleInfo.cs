/*
 * Immutable bundle of one reticle position update. ReticleInteractor.ChangePosition builds it and
 * pushes it through its position stream to ReticlePresenter, which copies every field into a new
 * ReticleState.
 */
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Reticle
{
    public class ReticleInfo
    {
        public readonly ReticleState.IPosition Position;
        public readonly ReticleState.ReticleObject ReticleObject;
        public readonly bool IsVR;
        public readonly int Layer;

        public ReticleInfo(ReticleState.IPosition position, ReticleState.ReticleObject reticleObject, bool isVR, int layer)
        {
            Position = position;
            ReticleObject = reticleObject;
            IsVR = isVR;
            Layer = layer;
        }
    }
}
