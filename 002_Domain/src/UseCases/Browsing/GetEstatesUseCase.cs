/*
 * Returns the estates currently held by the local estates repository and never touches a remote
 * source; the result is whatever that repository's Get yields.
 */
using Domain.Contracts;
using Domain.Entities;
using Domain.Templates;
using UniRx.Async;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class GetEstatesUseCase : IAsyncUseCaseOut<Estate[]>
    {
        [Inject] private ILocalEstatesRepository localEstates;

        public UniTask<Estate[]> ExecuteAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            return localEstates.Get();
        }
    }
}
