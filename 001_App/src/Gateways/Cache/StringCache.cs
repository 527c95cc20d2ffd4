/*
 * Caches strings under their own text as the database key. Values are saved as text files and read
 * back by passing the record's location, resolved against the cache domain, to StringAccessor.
 */
using System;
using System.IO;
using System.Threading;
using Domain.Contracts.Cache;
using Domain.Entities;
using Core.DefaultBehaviours;
using UniRx.Async;

namespace App.Gateways.Cache {
    public class StringCache : DatabaseBasedCache<string, string> {
        public StringCache(ICacheDatabase cacheDatabase) : base(cacheDatabase) { }

        protected override async UniTask<string> GetData(CacheRecord? rec, CancellationToken token = default)
        {
            // A missing record yields null.
            if (!rec.HasValue)
                return null;
            
            return await StringAccessor.Get(new Uri(cacheDatabase.Domain, rec.Value.Destination), token);
        }

        protected override void WriteToDisk(string filePath, string data) => File.WriteAllText(filePath, data);

        protected override string ToDatabaseKey(string key) => key;
    }
}
