/*
 * Moves a RectTransform smoothly toward a target anchored position: SetTargetAnchoredPosition arms
 * the movement, Update steps toward the target each frame until it is close enough, and
 * SetAnchoredPosition jumps to a position at once and stops any movement in progress.
 */
using UnityEngine;

namespace App.Presentation.ToastComponent
{
    public class SortableComponent : MonoBehaviour
    {
        [SerializeField]
        private RectTransform self;

        [SerializeField]
        private int moveTowardsMaxDelta = 20;
        
        private Vector2 targetAnchoredPosition;
        private const float SqrMagnitudeTolerance = 0.01f;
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

            // Moves at most moveTowardsMaxDelta units per frame, not scaled by frame time; with
            // 20, a 100-unit gap closes in five frames.
            self.anchoredPosition = Vector2.MoveTowards(self.anchoredPosition, targetAnchoredPosition, moveTowardsMaxDelta);
            if ((self.anchoredPosition - targetAnchoredPosition).sqrMagnitude < SqrMagnitudeTolerance)
            {
                dirtyFlag = false;
            }
        }
    }
}
