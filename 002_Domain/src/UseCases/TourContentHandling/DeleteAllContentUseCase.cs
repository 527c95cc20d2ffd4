/*
 * Deletes all tour content held by the local tour files repository, through its DeleteAll call.
 */
using Domain.Contracts.TourContent;
using Domain.Templates;
using Zenject;

namespace Domain.UseCases.TourContentHandling
{
    public class DeleteAllContentUseCase : IUseCase
    {
        [Inject] private ILocalTourFilesRepository localTourFilesRepository;

        public void Execute()
        {
            localTourFilesRepository.DeleteAll();
        }
    }
}
