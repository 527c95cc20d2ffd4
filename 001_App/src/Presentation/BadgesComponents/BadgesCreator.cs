/*
 * Hands out and takes back badge instances of one prefab through a stack pool, which is built on
 * first use.
 */
using UnityEngine;

namespace App.Presentation.BadgesComponents
{
    public class BadgesCreator : MonoBehaviour
    {
        [SerializeField] private BadgeView prefab;

        private SimplePool<BadgeView> pool;
        private SimplePool<BadgeView> Pool => pool = pool ?? new SimplePool<BadgeView>(prefab);

        public BadgeView Pop()
        {
            return Pool.Pop();
        }

        public void Push(BadgeView badge)
        {
            Pool.Push(badge);
        }
    }
}
