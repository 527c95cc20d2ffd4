/*
 * Intents a view dispatches to ReticlePresenter, which routes each subclass by type to the
 * matching ReticleInteractor call. ChangePosition wraps its raw vectors in an IPosition, so later
 * steps only call SetPosition on a Transform.
 */
using UiKit;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Reticle
{
    public abstract class ReticleIntent : IIntent
    {
        public class DisableReticle : ReticleIntent
        {
            public DisableReticle()
            {
            }
        }

        public class ChangePosition : ReticleIntent
        {
            public readonly ReticleState.IPosition Position;
            public readonly ReticleState.ReticleObject Hit;
            public readonly bool IsVR;
            public readonly int Layer;
            /// <summary>
            /// Surface hit: the reticle is placed at the point and turned to face along the normal
            /// through LookPosition.
            /// </summary>
            public ChangePosition(Vector3 position, Vector3 normal, ReticleState.ReticleObject hit, bool isVR, int layer)
            {
                Position = new ReticleState.LookPosition(position, normal);
                Hit = hit;
                IsVR = isVR;
                Layer = layer;
            }
            public ChangePosition(Vector3 position, Quaternion rotation, ReticleState.ReticleObject hit, bool isVR, int layer)
            {
                Position = new ReticleState.WorldPosition(position, rotation);
                Hit = hit;
                IsVR = isVR;
                Layer = layer;
            }
            
            /// <summary>
            /// Screen-style placement: the rotation is identity, Hit is fixed to overlayUI, IsVR is
            /// false, and Layer stays at its default of 0.
            /// </summary>
            public ChangePosition(Vector3 mousePosition)
            {
                Position = new ReticleState.WorldPosition(mousePosition, Quaternion.identity);
                Hit = ReticleState.ReticleObject.overlayUI;
                IsVR = false;
            }
        }

        public class ChangeType : ReticleIntent
        {
            public readonly ReticleState.ReticleType Type;
            public ChangeType(ReticleState.ReticleType type)
            {
                Type = type;
            }
        }
    }
}
