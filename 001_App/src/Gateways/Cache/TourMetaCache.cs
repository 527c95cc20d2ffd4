/*
 * Caches tour metadata strings by tour id, mapping each id to the key "meta" plus the id (tour 42
 * → "meta42"). Put always replaces an existing entry.
 */
using System.Threading;
using Domain.Contracts.Cache;
using UniRx.Async;

namespace App.Gateways.Cache {
    public class TourMetaCache : StringCache, ITourMetaCache {
        internal static string TourIdToMetaKeyRule(int tourId) => $"meta{tourId}";
        public TourMetaCache(ICacheDatabase cacheDatabase) : base(cacheDatabase) { }
        
        public UniTask<string> Get(int tourId, CancellationToken cancellationToken = default(CancellationToken)) =>
            Get(TourIdToMetaKeyRule(tourId), cancellationToken);

        public void Put(int tourId, string raw) =>
            Put(TourIdToMetaKeyRule(tourId), raw, true);
    }
}
