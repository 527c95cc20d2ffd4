/*
 * Stack-based pool for a prefab's component. Pop reactivates the most recently pushed instance, or
 * instantiates a new one when the stack is empty. Push deactivates an instance and stores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Presentation.BadgesComponents
{
    public class SimplePool<T> where T : Component
    {
        private T prefab;
        private readonly Stack<T> pool = new Stack<T>();

        public SimplePool(T prefab)
        {
            this.prefab = prefab;
        }

        public T Pop()
        {
            if (pool.Count == 0)
            {
                // New instances are created without a parent, so callers set the parent
                // themselves.
                return GameObject.Instantiate(prefab);
            }

            var obj = pool.Pop();
            obj.gameObject.SetActive(true);
            return obj;
        }

        public void Push(T obj)
        {
            obj.gameObject.SetActive(false);
            pool.Push(obj);
        }
    }
}
