/*
 * Reads the floor dictionary, keyed by int, from the metadata held in the injected repository.
 */
using System.Collections.Generic;
using Core.Utils.TourMetaDataDeserializing;
using Domain.Contracts;
using Domain.Templates;
using Zenject;

namespace Domain.UseCases.Playing
{
  public class GetFloorsUseCase : IUseCaseOut<IDictionary<int, Floor>>
  {
    /// <summary>
    /// Zenject fills this field after construction, so Execute must not run before injection.
    /// </summary>
    [Inject] private ICurrentMetaRepository metaRepository;
    
    public IDictionary<int, Floor> Execute()
    {
      return metaRepository.Get().Floor;
    }
  }
}
