/*
 * Fetches raw tour meta from the server API as a UniTask. GetById parses that text with the
 * current language code and names floors "Floor_" plus the floor value, in the same way as the
 * local repositories.
 */
using Core.Contracts;
using Core.Utils.TourMetaDataDeserializing;
using Domain.Contracts;
using Domain.Entities;
using Domain.Utils;
using Newtonsoft.Json;
using UniRx.Async;
using Zenject;
using static Core.Utils.TourMetaDataDeserializing.TourMetaDataDeserializer;

namespace App.Gateways.TourMetaDataRepository
{
    public class RemoteTourMetaRepository : IRemoteTourMetaRepository
    {
        
        [Inject]
        private Server.Api api;
        
        public async UniTask<TourMetaData> GetById(int tourId)
        {
            return Execute(await GetRawById(tourId), Localization.LangCode ,floor => "Floor_" + floor);
        }

        public UniTask<string> GetRawById(int tourId)
        {
            return api.ToursDotGetMetaAsync(tourId).AsUniTask(true);
        }
    }
}
