/*
 * Generic file cache that keeps an id-to-file mapping in the cache database and leaves three steps
 * to subclasses: turning a key into a database id, writing a value to a file, and reading a value
 * back from a record. Put writes the value to a new file under the database's Domain folder, then
 * stores a record of the relative path. Get looks up that record and passes it, possibly null, to
 * the subclass. Has asks only the database. The database's Domain must be set before Put, because
 * every file path is built from its LocalPath.
 */
using System;
using System.IO;
using System.Threading;
using Domain.Contracts.Cache;
using Domain.Entities;
using UniRx.Async;

namespace App.Gateways.Cache {
    public abstract class DatabaseBasedCache<TKey, TValue> : ICache<TKey, TValue> {
        protected readonly ICacheDatabase cacheDatabase;

        public DatabaseBasedCache(ICacheDatabase cacheDatabase) {
            this.cacheDatabase = cacheDatabase;
        }
        
        protected abstract UniTask<TValue> GetData(CacheRecord? rec, CancellationToken token = default);
        protected abstract void WriteToDisk(string filePath, TValue data);
        protected abstract string ToDatabaseKey(TKey key);

        public async UniTask<TValue> Get(TKey id, CancellationToken token = default) {
            var record = cacheDatabase.Get(ToDatabaseKey(id));

            return await GetData(record, token);
        }

        public UniTask Put(TKey id, TValue data, bool replace = false) {
            // Without replace, an existing key is left as it is and nothing is written.
            if (!replace && Has(id))
                return UniTask.CompletedTask;

            var guid = Guid.NewGuid();
            // The first six hex digits of a fresh GUID are parsed as an int. For example, a GUID
            // starting "00002a" gives 42, and 42 % 15 = 12, so the file goes to "12/<guid>.bytes".
            // This spreads files over folders 0 to 14.
            var hashHex = int.Parse(guid.ToString().Substring(0,6), System.Globalization.NumberStyles.HexNumber);
            var hashCategoryDir= hashHex % 15;
            
            // The relative path is what gets recorded; readers resolve it against Domain again.
            var destination = $"{hashCategoryDir}/{guid}.bytes";
            var fullDestination = Path.Combine(cacheDatabase.Domain.LocalPath, destination);
            
            var destinationDir = Path.GetDirectoryName(fullDestination);
            if (!Directory.Exists(destinationDir))
                Directory.CreateDirectory(destinationDir);
            
            // The file is written before the record, so if writing throws, no record is stored
            // that points to it.
            WriteToDisk(fullDestination, data);

            var rec = new CacheRecord {
                Id = ToDatabaseKey(id),
                Destination = destination
            };
            cacheDatabase.Put(rec);
            
            // All work above is synchronous, so the returned task is already complete.
            return UniTask.CompletedTask;
        }

        public bool Has(TKey id) => cacheDatabase.Has(ToDatabaseKey(id));
    }
}
