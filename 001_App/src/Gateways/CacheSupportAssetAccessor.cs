/*
 * Turns a URI into a texture, a string or raw bytes, and always checks the binary cache first, so
 * files stored there win over the texture and string caches. Only when the binary cache misses
 * does each method try its own typed cache. After that it fetches from the network and stores any
 * non-null result, so the next call for the same URI is answered locally.
 */
using System;
using System.Text;
using System.Threading;
using Core.DefaultBehaviours;
using Domain.Contracts.Cache;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

namespace App.Gateways
{
    /// <summary>
    /// The assets of a tour by their URL. A downloaded tour has its files in the binary cache under
    /// the same URLs; anything else is taken from the caches, or fetched and cached.
    /// </summary>
    public class CacheSupportAssetAccessor : ITextureProvider, IStringProvider, IBytesProvider
    {
        private readonly ICache<Uri, Texture2D> textureCache;
        private readonly ICache<Uri, byte[]> binaryCache;
        private readonly ICache<string, string> stringCache;

        public CacheSupportAssetAccessor(ICache<Uri, Texture2D> textureCache, ICache<Uri, byte[]> binaryCache, ICache<string, string> stringCache)
        {
            this.textureCache = textureCache;
            this.binaryCache = binaryCache;
            this.stringCache = stringCache;
        }

        public async UniTask<Texture2D> GetTexture(Uri uri, CancellationToken token = default)
        {
            if (binaryCache.Has(uri))
            {
                // The 2×2 size is only a starting size; LoadImage replaces it with the decoded
                // image's own dimensions and pixels.
                var texture = new Texture2D(2, 2);
                texture.LoadImage(await binaryCache.Get(uri, token));
                return texture;
            }

            if (textureCache.Has(uri)) return await textureCache.Get(uri, token);

            var fetched = await Texture2DAccessor.Get(uri, token);
            // A null fetch is not cached, so a later call for the same URI goes to the network
            // again.
            if (fetched != null) await textureCache.Put(uri, fetched);
            return fetched;
        }

        public async UniTask<string> GetString(Uri uri, CancellationToken token = default)
        {
            if (binaryCache.Has(uri)) return Encoding.UTF8.GetString(await binaryCache.Get(uri, token));

            // The string cache is keyed by the URI's absolute text, while the texture and binary
            // caches take the Uri itself.
            var key = uri.AbsoluteUri;
            if (stringCache.Has(key)) return await stringCache.Get(key, token);

            var fetched = await StringAccessor.Get(uri, token);
            if (fetched != null) await stringCache.Put(key, fetched);
            return fetched;
        }

        public async UniTask<byte[]> GetBytes(Uri uri, CancellationToken token = default)
        {
            if (binaryCache.Has(uri)) return await binaryCache.Get(uri, token);

            var request = await StringAccessor.Send(UnityWebRequest.Get(uri), token);
            // When sending yields no request, the method returns null and stores nothing;
            // otherwise the downloaded bytes are cached before they are returned.
            if (request == null) return null;
            await binaryCache.Put(uri, request.downloadHandler.data);
            return request.downloadHandler.data;
        }
    }
}
