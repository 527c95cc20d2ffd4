/*
 * Fetches UpdateInfo asynchronously through a single Get call.
 */
using Domain.Entities;
using UniRx.Async;

namespace Domain.Contracts.Legacy
{
    public interface IUpdateInfoRepository
    {
        UniTask<UpdateInfo> Get();        
    }
}
