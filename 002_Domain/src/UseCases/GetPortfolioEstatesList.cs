/*
 * Loads the portfolio's estate list as raw JSON, preferring a cached copy and otherwise fetching
 * it from the server. ExecuteAsync reads the cache and falls through to
 * ExecuteForceRevalidateAsync on a miss. The forced path validates the response, stores it under a
 * single fixed key and deserializes it. Both paths share one cache entry, so the list is not split
 * by user or estate.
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

    [Obsolete("Use GetPortfolioEstates instead")]
    public class GetPortfolioEstatesList
    {
        private readonly Api.Api api;

        private readonly ICache<string, string> estatesCache;

        private readonly IJsonDeserializer<Estate[]> estateDeserializer;

        /// <summary>
        /// There is one key for the whole list, so every call reads and overwrites the same cache
        /// entry.
        /// </summary>
        private const string cacheKey = "GetPortfolioEstatesList()";

        public GetPortfolioEstatesList(Api.Api api, ICache<string, string> estatesCache, IJsonDeserializer<Estate[]> estateDeserializer)
        {
            this.api = api;
            this.estatesCache = estatesCache;
            this.estateDeserializer = estateDeserializer;
        }

        public async UniTask<Estate[]> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            var rawFromCache = await this.estatesCache.Get(cacheKey, cancellationToken);

            // A null or empty cached string counts as a miss.
            if (!string.IsNullOrEmpty(rawFromCache))
                return this.estateDeserializer.Deserialize(rawFromCache);

            return await this.ExecuteForceRevalidateAsync(cancellationToken);
        }

        public async UniTask<Estate[]> ExecuteForceRevalidateAsync(CancellationToken cancellationToken = default)
        {
            string raw;
            try
            {
                raw = await this.api.PortfolioDotGetEstates();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                throw;
            }

            if (string.IsNullOrEmpty(raw))
                throw new Exception("GetPortfolioEstatesList DATA NOT FOUND");

            // This check runs before Put, so a response carrying a server error is thrown instead
            // of being cached.
            VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

            this.estatesCache.Put(cacheKey, raw);
            return this.estateDeserializer.Deserialize(raw);
        }

    }
}
