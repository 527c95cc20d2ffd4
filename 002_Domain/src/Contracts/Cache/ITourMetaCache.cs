/*
 * Raw meta string store per tour id, with a cancellable async Get and a void Put.
 */
using System.Threading;
using UniRx.Async;

namespace Domain.Contracts.Cache
{
    public interface ITourMetaCache
    {
        UniTask<string> Get(int tourId, CancellationToken cancellationToken = default);
        void Put(int tourId, string raw);
    }
}
