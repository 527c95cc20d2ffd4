using System.Threading;
using UniRx.Async;

namespace Domain.Contracts.Cache
{
    /// <summary>
    /// Put keeps existing data unless replace is true.
    /// </summary>
    public interface ICache<in TR, T>
    {
        UniTask<T> Get(TR id, CancellationToken token = default);
        UniTask Put(TR id, T data, bool replace = false);
        bool Has(TR id);
    }
}
