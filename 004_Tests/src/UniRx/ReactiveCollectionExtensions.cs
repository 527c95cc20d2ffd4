/*
 * Appends each item of a sequence to a list in enumeration order; a null list throws, and a null
 * sequence adds nothing.
 */
using System;
using System.Collections.Generic;

namespace UniRx
{
    public static class ReactiveCollectionExtensions
    {
        public static void AddRange<T>(this IList<T> initial, IEnumerable<T> collection)
        {
            if (initial == null)
            {
                throw new ArgumentNullException("initial");
            }

            if (collection == null)
            {
                return;
            }

            foreach (var item in collection)
                initial.Add(item);
        }
    }
}
