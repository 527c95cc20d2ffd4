/*
 * Async Launch yielding a Core.ITourObject, plus an async Stop.
 */
using UniRx.Async;

namespace Domain.Contracts.Legacy
{
    public interface ITourLauncherService
    {
        UniTask<Core.ITourObject> Launch();
        UniTask Stop();
    }
}
