/*
 * Caches byte arrays under URI keys, stored through the database-backed base as raw files. Reads
 * fetch the recorded file with UnityWebRequest, resolving the stored relative location against the
 * database's Domain URI.
 */
using System;
using System.IO;
using System.Threading;
using Domain.Contracts.Cache;
using Domain.Entities;
using UniRx.Async;
using UnityEngine.Networking;

namespace App.Gateways.Cache {
    public class BinaryCache : DatabaseBasedCache<Uri, byte[]> {
        public BinaryCache(ICacheDatabase cacheDatabase) : base(cacheDatabase) { }

        protected override async UniTask<byte[]> GetData(CacheRecord? rec, CancellationToken token = default)
        {
            // A missing record returns null before any request is made.
            if (!rec.HasValue)
                return null;

            // The request is disposed when the method exits, after its downloaded bytes have been
            // read.
            using var operation = await UnityWebRequest.Get(new Uri(cacheDatabase.Domain, rec.Value.Destination)).SendWebRequest().ConfigureAwait(cancellationToken: token);
            return operation.downloadHandler.data;
        }

        protected override void WriteToDisk(string filePath, byte[] data) => File.WriteAllBytes(filePath, data);

        protected override string ToDatabaseKey(Uri key) => key.AbsoluteUri;
    }
}
