/*
 * Returns the signed-in user's estates. The raw JSON is read from a string cache keyed by the API
 * token, and the server is called only when that entry is missing or empty.
 * ExecuteForceRevalidateAsync always fetches, fails on a server error before writing anything,
 * overwrites the cache entry and parses the fresh text.
 */
namespace Domain.UseCases
{
    using System;
    using System.Threading;

    using Domain.Contracts.Cache;
    using Domain.Contracts.Legacy;
    using Domain.Entities;
    using Domain.UseCases.Api.Server;

    using UniRx.Async;

    /// <summary>
    /// The estates of the signed-in user; the list is cached per token.
    /// </summary>
    [Obsolete("Use GetUserEstates instead")]
    public class GetEstatesList
    {
        private readonly Api.Api api;

        private readonly ICache<string, string> estatesCache;

        private readonly IJsonDeserializer<Estate[]> estateDeserializer;

        public GetEstatesList(Api.Api api, ICache<string, string> estatesCache, IJsonDeserializer<Estate[]> estateDeserializer)
        {
            this.api = api;
            this.estatesCache = estatesCache;
            this.estateDeserializer = estateDeserializer;
        }

        /// <summary>
        /// The key embeds the current token, e.g. token abc gives GetEstatesList(abc), so a
        /// different token misses entries cached under the old one.
        /// </summary>
        private string CacheKey => $"GetEstatesList({this.api.Token})";

        public async UniTask<Estate[]> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            var rawFromCache = await this.estatesCache.Get(CacheKey, cancellationToken);

            // An empty cached string counts as a miss, just like null, and triggers a fresh fetch.
            return string.IsNullOrEmpty(rawFromCache)
                ? await this.ExecuteForceRevalidateAsync()
                : this.estateDeserializer.Deserialize(rawFromCache);
        }

        public async UniTask<Estate[]> ExecuteForceRevalidateAsync()
        {
            var raw = await this.api.EstatesDotGetListAsync(this.api.Token);
            VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

            await this.estatesCache.Put(CacheKey, raw, true);
            return this.estateDeserializer.Deserialize(raw);
        }
    }
}
