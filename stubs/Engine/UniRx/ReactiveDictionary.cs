// Stand-in for UniRx's ReactiveDictionary<TKey, TValue> and its Dictionary*Event structs: a
// dictionary that sends an event for each add, remove and replace (setting an existing key
// through the indexer is a replace, even with an equal value).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public readonly record struct DictionaryAddEvent<TKey, TValue>(TKey Key, TValue Value);

    public readonly record struct DictionaryRemoveEvent<TKey, TValue>(TKey Key, TValue Value);

    public readonly record struct DictionaryReplaceEvent<TKey, TValue>(TKey Key, TValue OldValue, TValue NewValue);

    public class ReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, IDisposable
    {
        private readonly Dictionary<TKey, TValue> inner = new Dictionary<TKey, TValue>();
        private readonly Subject<DictionaryAddEvent<TKey, TValue>> added = new Subject<DictionaryAddEvent<TKey, TValue>>();
        private readonly Subject<DictionaryRemoveEvent<TKey, TValue>> removed = new Subject<DictionaryRemoveEvent<TKey, TValue>>();
        private readonly Subject<DictionaryReplaceEvent<TKey, TValue>> replaced = new Subject<DictionaryReplaceEvent<TKey, TValue>>();

        public TValue this[TKey key]
        {
            get => inner[key];
            set
            {
                if (inner.TryGetValue(key, out var old))
                {
                    inner[key] = value;
                    replaced.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, old, value));
                }
                else
                {
                    inner[key] = value;
                    added.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
                }
            }
        }

        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
            added.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
        }

        public bool ContainsKey(TKey key) => inner.ContainsKey(key);

        public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd() => added;

        /// <summary>
        /// Nothing is ever sent on this stream in this stub, because it has no Remove or Clear;
        /// UniRx's ReactiveDictionary sends a remove event from Remove.
        /// </summary>
        public IObservable<DictionaryRemoveEvent<TKey, TValue>> ObserveRemove() => removed;

        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() => replaced;

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => inner.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            added.OnCompleted();
            removed.OnCompleted();
            replaced.OnCompleted();
        }
    }
}
