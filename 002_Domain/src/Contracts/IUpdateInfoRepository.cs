/*
 * Contract for asynchronously fetching an UpdateInfo value for app update checks.
 */
using Domain.Entities;
using UniRx.Async;

namespace Domain.Contracts
{
  public interface IUpdateInfoRepository
  {
    UniTask<UpdateInfo> Get();
  }
}
