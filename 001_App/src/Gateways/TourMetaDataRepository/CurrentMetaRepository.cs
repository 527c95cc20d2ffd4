using Core.Utils.TourMetaDataDeserializing;
using Domain.Contracts.Legacy;

namespace App.Gateways.TourMetaDataRepository
{
    /// <summary>
    /// Holds the meta of the tour now in use, in memory only; null while no tour is launched.
    /// </summary>
    public class CurrentMetaRepository : ICurrentMetaRepository
    {
        private TourMetaData current;

        public TourMetaData Get() => current;

        public void Set(TourMetaData data) => current = data;
    }
}
