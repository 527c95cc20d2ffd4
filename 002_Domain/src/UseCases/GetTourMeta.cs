/*
 * Fetches and parses tour metadata from the server or from the tour meta cache. RawFromServerAsync
 * returns validated JSON. FromServerAsync and FromCache both hand their text to FromRaw, which
 * parses it with settings read from Configuration.
 */
namespace Domain.UseCases
{
    using System;

    using Core.Utils.TourMetaDataDeserializing;

    using Domain.Contracts.Cache;
    using Domain.Entities;
    using Domain.UseCases.Api.Server;

    using UniRx;
    using UniRx.Async;

    [Obsolete("Use ITourMetaRepository instead")]
    public class GetTourMeta
    {
        private readonly Api.Api api;

        private readonly ITourMetaCache metaCache;

        public GetTourMeta(Api.Api api, ITourMetaCache metaCache)
        {
            this.api = api;
            this.metaCache = metaCache;
        }

        public async UniTask<string> RawFromServerAsync(int tourId)
        {
            var result = await this.api.ToursDotGetMetaAsync(tourId);
            // An empty reply becomes a user-facing MessageException saying the tour does not
            // exist. FromCache does the same for a missing entry.
            if (string.IsNullOrEmpty(result))
                throw new MessageException(R.MetadataError, Localization.Localized(R.TourDontExists));

            VelvovexErrorDeserializer.ThrowIfVelvovexError(result);

            return result;            
        }

        public async UniTask<TourMetaData> FromServerAsync(int tourId)
            =>  FromRaw(await this.RawFromServerAsync(tourId));

        /// <summary>
        /// Repeats the error check because cached text reaches this method without passing through
        /// RawFromServerAsync. The parser receives the configured language, a formatter for floor
        /// labels and the app domain as base URI. new Uri throws if that setting is not an absolute
        /// URI.
        /// </summary>
        public static TourMetaData FromRaw(string raw)
        {
            VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

            return TourMetaDataDeserializer.Execute(raw,
                Configuration.Value<string>(Cfg.Lang),
                (string floor) => Localization.Localized(R.Floor_f, floor),
                new Uri(Configuration.Value<string>(Cfg.AppDomain), UriKind.Absolute));            
        }

        public async UniTask<TourMetaData> FromCache(int tourId)
        {
            var result = await this.metaCache.Get(tourId);
            if (string.IsNullOrEmpty(result))
                throw new MessageException(R.MetadataError, Localization.Localized(R.TourDontExists));

            return FromRaw(result);
        }
    }
}
