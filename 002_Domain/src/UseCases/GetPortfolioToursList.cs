/*
 * Loads the tour badges of one portfolio estate and caches them per estate id. ExecuteAsync
 * returns the deserialized cached JSON when it is present. Otherwise it calls
 * ExecuteForceRevalidateAsync, which fetches from the server, rejects empty or error responses,
 * caches the raw text and deserializes it.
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

    [Obsolete("Use GetTours instead")]
    public class GetPortfolioToursList
    {
        private readonly Api.Api api;

        private readonly ICache<string, string> toursCache;

        private readonly IJsonDeserializer<TourBadge[]> toursDeserializer;

        public GetPortfolioToursList(Api.Api api, ICache<string,string> toursCache, IJsonDeserializer<TourBadge[]> toursDeserializer)
        {
            this.api = api;
            this.toursCache = toursCache;
            this.toursDeserializer = toursDeserializer;
        }

        /// <summary>
        /// Builds one cache entry per estate, e.g. estate 42 gives "GetPortfolioToursList(42)".
        /// Both methods must build the key this way so they share the entry.
        /// </summary>
        private static string ParamsToKey(int estateId)
            => $"GetPortfolioToursList({estateId})";

        public async UniTask<TourBadge[]> ExecuteAsync(int estateId, CancellationToken cancellationToken = default)
        {
            var rawFromCache = await this.toursCache.Get(ParamsToKey(estateId), cancellationToken);

            if (!string.IsNullOrEmpty(rawFromCache)) 
                return this.toursDeserializer.Deserialize(rawFromCache);

            return await this.ExecuteForceRevalidateAsync(estateId, cancellationToken);
        }

        public async UniTask<TourBadge[]> ExecuteForceRevalidateAsync(int estateId, CancellationToken cancellationToken = default)
        {
            var raw = await this.api.PortfolioDotGetTours(estateId);

            // An empty response is treated as missing data, and nothing is cached.
            if (string.IsNullOrEmpty(raw))
                throw new Exception("GetPortfolioToursList DATA NOT FOUND");

            VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

            // This line is reached only after both checks pass, so later ExecuteAsync calls for
            // this estate are served from this text.
            this.toursCache.Put(ParamsToKey(estateId), raw);
            return this.toursDeserializer.Deserialize(raw);
        }
    }
}
