/*
 * Contract for asynchronously starting a tour, returning its object, and stopping it.
 */
using Core;
using UniRx.Async;

namespace Domain.Contracts
{
  public interface ITourLauncherService
  {
    UniTask<ITourObject> Launch();
    UniTask Stop();
  }
}
