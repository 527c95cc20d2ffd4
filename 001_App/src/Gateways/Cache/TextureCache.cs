/*
 * Caches Texture2D objects under absolute URIs. Textures are PNG-encoded when written and loaded
 * through Texture2DAccessor when read. Put leaves out any 8x8 texture whose pixel (0,4) is red;
 * such a texture is not written and no record is made.
 */
using System;
using System.IO;
using System.Threading;
using Domain.Contracts.Cache;
using Domain.Entities;
using UniRx.Async;
using UnityEngine;
using Texture2DAccessor = Core.DefaultBehaviours.Texture2DAccessor;

namespace App.Gateways.Cache {
    public class TextureCache : DatabaseBasedCache<Uri, Texture2D> {
        public TextureCache(ICacheDatabase cacheDatabase) : base(cacheDatabase) { }

        /*
         * В юнити в функции UWR.GetTexture $4 строка:
         * save = new byte[8] { 137, 80, 78,71,13,10, 26,10 };
         * при эскейпинге возращает с 0,0 пикселя цвет:0,0157 0 0 1
         * Это больно бьет по нашим картинкам галереи, когда слабо-прозрачные пиксели (прозрачность < 1%) конвертируются в (0,0) 0,0157
         */
        private static bool IsDefaultUwrTexture(Texture2D tex)
            => tex.width == 8 && tex.height == 8 && tex.GetPixel(0, 4) == Color.red;
            
        protected override async UniTask<Texture2D> GetData(CacheRecord? rec, CancellationToken token)
        {
            if (!rec.HasValue)
                return null;
            
            // The stored relative destination is resolved against the database's Domain URI before
            // loading.
            return await Texture2DAccessor.Get(new Uri(cacheDatabase.Domain, rec.Value.Destination), token);
        }

        protected override void WriteToDisk(string filePath, Texture2D data)
        {
            // EncodeToPNG needs a texture whose pixel data is readable on the CPU.
            var raw = data.EncodeToPNG();
            File.WriteAllBytes(filePath, raw);
        }

        /// <summary>
        /// This Put hides the base Put rather than overriding it, so the placeholder check runs
        /// only when called through a TextureCache-typed reference; calls through the base class or
        /// ICache skip it.
        /// </summary>
        public UniTask Put (Uri key, Texture2D tex, bool replace = false) {
            if (IsDefaultUwrTexture(tex))
                return UniTask.CompletedTask;
            return base.Put(key, tex, replace);
        }
        
        protected override string ToDatabaseKey(Uri key) => key.AbsoluteUri;
    }
}
