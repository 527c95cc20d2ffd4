/*
 * Immutable reticle snapshot: each change builds a new instance and copies the untouched fields
 * from the previous state, so a type change keeps the position and a position change keeps the
 * type. Placement is stored as an IPosition that applies itself to a Transform, either with an
 * explicit rotation or as a facing direction.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Reticle
{
    public class ReticleState : IState
    {
        public enum ReticleObject
        {
            world,
            worldUI,
            overlayUI,
        }
        
        public enum ReticleType
        {
            regular,
            cross
        }
        
        public interface IPosition
        {
            void SetPosition(Transform transform);
        }
        
        public class WorldPosition : IPosition
        {
            private readonly Vector3 position;
            private readonly Quaternion rotation;
            
            public WorldPosition(Vector3 position, Quaternion rotation)
            {
                this.position = position;
                this.rotation = rotation;
            }
            public void SetPosition(Transform transform)
            {
                transform.position = position;
                transform.rotation = rotation;
            }
        }

        public class LookPosition : IPosition
        {
            private readonly Vector3 position;
            private readonly Vector3 normal;

            public LookPosition(Vector3 position, Vector3 normal)
            {
                this.position = position;
                this.normal = normal;
            }

            /// <summary>
            /// LookAt turns the transform's forward axis toward a point one normal away, so forward
            /// follows the normal: position (1,0,0) with normal (0,0,1) looks at (1,0,1), and
            /// forward becomes +Z.
            /// </summary>
            public void SetPosition(Transform transform)
            {
                transform.position = position;
                transform.LookAt(position+normal);
            }
        }
        
        public readonly bool IsVR;
        public readonly IPosition Position;
        public readonly int Layer;
        public readonly ReticleObject Hit;
        public readonly ReticleType Type;
        
        /// <summary>
        /// Disabled state: a null Position is the marker ReticlePresenter tests, and Type, Hit and
        /// Layer keep their defaults of regular, world and 0.
        /// </summary>
        private ReticleState()
        {
            Position = null;
            IsVR = false;
        }

        private ReticleState(bool isVR, IPosition position, ReticleType type, ReticleObject hit, int layer)
        {
            IsVR = isVR;
            Position = position;
            Type = type;
            Hit = hit;
            Layer = layer;
        }

        public static ReticleState CreateDisableState()
        {
            return new ReticleState();
        }
        /// <summary>
        /// Replaces the placement, hit object, layer and VR flag; only Type is carried over from
        /// state.
        /// </summary>
        public static ReticleState ChangePosition(bool isVR, IPosition position, ReticleObject hit, int layer, ReticleState state)
        {
            return new ReticleState(isVR, position, state.Type, hit, layer);
        }
        
        public static ReticleState ChangeType(ReticleType type, ReticleState state)
        {
            return new ReticleState(state.IsVR, state.Position, type, state.Hit, state.Layer);
        }
    }
}
