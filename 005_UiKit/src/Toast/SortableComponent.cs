/*
 * Moves a RectTransform's anchored position toward a target over several frames. Setting a target
 * marks the component dirty, and Update then steps toward the target each frame until it is close
 * enough. SetAnchoredPosition jumps there at once and stops any pending move.
 */
using UnityEngine;

namespace UiKit.Toast
{
    public class SortableComponent : MonoBehaviour
    {
        private const float SqrMagnitudeTolerance = 0.01f;

        [SerializeField]
        private RectTransform self;
        [SerializeField]
        private int moveTowardsMaxDelta = 20;

        private Vector2 targetAnchoredPosition;
        private bool dirtyFlag;

        public void SetTargetAnchoredPosition(Vector2 target)
        {
            targetAnchoredPosition = target;
            dirtyFlag = true;
        }

        public void SetAnchoredPosition(Vector2 value)
        {
            self.anchoredPosition = value;
            dirtyFlag = false;
        }

        public void Update()
        {
            if (!dirtyFlag)
            {
                return;
            }

            // The step size is per frame and is not scaled by frame time. With the default of 20,
            // a move from y 0 to y 100 takes five frames.
            self.anchoredPosition = Vector2.MoveTowards(self.anchoredPosition, targetAnchoredPosition,
                moveTowardsMaxDelta);

            // Stops once the squared distance is below 0.01, which means closer than 0.1 units.
            if ((self.anchoredPosition - targetAnchoredPosition).sqrMagnitude < SqrMagnitudeTolerance)
            {
                dirtyFlag = false;
            }
        }
    }
}
