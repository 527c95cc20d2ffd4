// Stand-in for UniRx's CompositeDisposable (the code names UniRx.CompositeDisposable in full, so
// it lives in namespace UniRx). It hands on to System.Reactive's: Clear disposes what is held and
// keeps the container usable, Dispose disposes all and what is added later.
using System;
using System.Collections;
using System.Collections.Generic;
using Rx = System.Reactive.Disposables;

namespace UniRx
{
    public static class Disposable
    {
        public static IDisposable Empty => Rx.Disposable.Empty;

        public static IDisposable Create(Action dispose) => Rx.Disposable.Create(dispose);
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly Rx.CompositeDisposable inner = new Rx.CompositeDisposable();

        public int Count => inner.Count;

        public bool IsReadOnly => false;

        public void Add(IDisposable item) => inner.Add(item);

        /// <summary>Removes the item and disposes it.</summary>
        public bool Remove(IDisposable item) => inner.Remove(item);

        public void Clear() => inner.Clear();

        public bool Contains(IDisposable item) => inner.Contains(item);

        public void CopyTo(IDisposable[] array, int arrayIndex) => inner.CopyTo(array, arrayIndex);

        public void Dispose() => inner.Dispose();

        public IEnumerator<IDisposable> GetEnumerator() => inner.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
