/*
 * Stores a tour's raw meta text in the tour meta cache under the tour's id, passing it straight
 * through.
 */
namespace Domain.UseCases
{
    using System;

    using Domain.Contracts.Cache;

    [Obsolete("Use ITourMetaRepository instead")]
    public class AddTourMetaToCache
    {
        private readonly ITourMetaCache metaCache;

        public AddTourMetaToCache(ITourMetaCache metaCache)
        {
            this.metaCache = metaCache;
        }

        public void Execute(int tourId, string raw) => this.metaCache.Put(tourId, raw);
    }
}
