using System;

using UnityEngine;

namespace App.Presentation
{
    /// <summary>
    /// Hides the current entity with its animation and shows the next one only after that hide has
    /// finished.
    /// </summary>
    public class ContainerForAnimatedUiEnitites : MonoBehaviour, IContainer<IAnimatedUiEntity>
    {
        private IAnimatedUiEntity previous;
        private IAnimatedUiEntity current;
        private IAnimatedUiEntity next;
        public void Replace(IAnimatedUiEntity co)
        {
            previous = current;
            next = co;
            if (previous != null)
            {
                // The handler is declared first so the lambda can unsubscribe itself after it runs
                // once.
                Action onEndHide = null;
                onEndHide = () =>
                {
                    // Until the hide ends, current still points at the outgoing entity. A second
                    // Replace during that time chains another handler on the same entity; only
                    // the entity of the latest Replace is shown.
                    if (next == co)
                    {
                        current = co;
                        current?.Show();
                    }
                    if (previous != null)
                    {
                        previous.OnEndHide -= onEndHide;
                    }
                };
                previous.OnEndHide += onEndHide;
                previous.Hide();
            }
            else
            {
                current = co;
                current?.Show();
            }
        }

        public void Add(IAnimatedUiEntity co)
        {
            throw new NotSupportedException();
        }

        public void Remove(IAnimatedUiEntity co)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Replacing with null hides the current entity and leaves nothing shown.
        /// </summary>
        public void Clear()
        {
            Replace(null);
        }
    }
}
