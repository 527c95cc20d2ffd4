/*
 * Loads the tour badges of an estate from the tour list endpoint and caches the raw JSON under a
 * key that includes the API's current token. ExecuteAsync serves the cache and defers to
 * ExecuteForceRevalidateAsync on a miss. That method fetches, validates, caches and deserializes.
 */
namespace Domain.UseCases
{
    using System;
    using System.Threading;

    using Domain.Contracts.Cache;
    using Domain.Contracts.Legacy;
    using Domain.Entities;
    using Domain.UseCases.Api.Server;

    using UniRx;
    using UniRx.Async;

    using UnityEngine;

    [Obsolete("Use GetUserTours instead")]
    public class GetToursList
    {
        private readonly Api.Api api;

        private readonly ICache<string, string> toursCache;

        private readonly IJsonDeserializer<TourBadge[]> toursDeserializer;

        public GetToursList(Api.Api api, ICache<string, string> toursCache, IJsonDeserializer<TourBadge[]> toursDeserializer)
        {
            this.api = api;
            this.toursCache = toursCache;
            this.toursDeserializer = toursDeserializer;
        }

        /// <summary>
        /// Including the token keeps a separate entry per token, e.g. estate 7 with token T gives
        /// "GetToursList(7,T)". After a token change the old entry is no longer read.
        /// </summary>
        private static string ParamsToKey(string apiToken, int estateId) 
            => $"GetToursList({estateId},{apiToken})";

        public async UniTask<TourBadge[]> ExecuteAsync(int estateId, CancellationToken cancellationToken = default)
        {
            var rawFromCache = await this.toursCache.Get(ParamsToKey(this.api.Token, estateId), cancellationToken);

            if (!string.IsNullOrEmpty(rawFromCache)) 
                return this.toursDeserializer.Deserialize(rawFromCache);

            return await this.ExecuteForceRevalidateAsync(estateId, cancellationToken);
        }

        public async UniTask<TourBadge[]> ExecuteForceRevalidateAsync(int estateId, CancellationToken cancellationToken = default)
        {
            var raw = await this.api.ToursDotGetListAsync(estateId);

            if (string.IsNullOrEmpty(raw))
                throw new Exception("GetToursList DATA NOT FOUND");

            VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

            // The key is rebuilt from api.Token at this point, so it matches ExecuteAsync's read
            // only while the token stays the same.
            this.toursCache.Put(ParamsToKey(this.api.Token, estateId), raw);
            return this.toursDeserializer.Deserialize(raw);
        }
    }
}
