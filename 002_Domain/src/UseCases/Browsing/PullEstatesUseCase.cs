/*
 * Fetches estates from the remote repository and then saves them to the local one. If the remote
 * fetch throws, the exception propagates before anything is saved.
 */
using Domain.Contracts;
using Domain.Entities;
using Domain.Templates;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class PullEstatesUseCase : IAsyncUseCase
    {
        [Inject] private ILocalEstatesRepository localEstatesRepository;
        [Inject] private IRemoteEstatesRepository remoteEstatesRepository;

        public async UniTask ExecuteAsync()
        {
            var estates = await remoteEstatesRepository.Get();
            await localEstatesRepository.Save(estates);
        }
    }
}
