/*
 * Returns the update information supplied by the update info repository. The cancellation token
 * parameter exists to satisfy the interface.
 */
using Domain.Contracts;
using Domain.Entities;
using Domain.Templates;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases
{
    public class CheckForUpdateUseCase : IAsyncUseCaseOut<UpdateInfo>
    {
        [Inject] private IUpdateInfoRepository updateInfoRepository;

        public UniTask<UpdateInfo> ExecuteAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            return updateInfoRepository.Get();
        }
    }
}
