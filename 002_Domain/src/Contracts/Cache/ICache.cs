/*
 * Keyed cache contract with a cancellable async Get, an async Put whose replace flag defaults to
 * false, and a synchronous Has.
 */
using System.Threading;
using UniRx.Async;

namespace Domain.Contracts.Cache
{
    public interface ICache<in TKey, TValue>
    {
        UniTask<TValue> Get(TKey id, CancellationToken token = default);
        UniTask Put(TKey id, TValue data, bool replace = false);
        bool Has(TKey id);
    }
}
