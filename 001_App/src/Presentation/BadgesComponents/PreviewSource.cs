/*
 * Fetches a texture for a URI through the injected loader, turns it into a sprite and caches that
 * sprite per URI, so later requests for the same URI reuse it without loading again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UniRx.Async;
using UnityEngine;

namespace App.Presentation.BadgesComponents
{
    public class PreviewSource
    {
        private Sprite nullSprite;
        private Dictionary<Uri, Sprite> cache = new Dictionary<Uri, Sprite>();

        public PreviewSource(Func<Uri, CancellationToken, UniTask<Texture2D>> getTexture)
        {
            this.getTexture = getTexture;
        }

        protected Func<Uri, CancellationToken, UniTask<Texture2D>> getTexture { get; }

        public async UniTask<Sprite> GetPreview(Uri preview)
        {
            if (cache.ContainsKey(preview))
            {
                return cache[preview];
            }

            // The cache is checked again after the await, because another call for the same URI
            // may have finished meanwhile. Without this check, cache.Add would throw on the
            // duplicate key.
            var texture = await getTexture(preview, default(CancellationToken));
            if (cache.ContainsKey(preview))
            {
                return cache[preview];
            }

            // A missing texture gives a sprite of Unity's built-in white texture. That sprite is
            // not cached, so the next request for the URI tries the loader again.
            if (texture == null)
            {
                nullSprite = CreateSprite(Texture2D.whiteTexture);
                return nullSprite;
            }

            var result = CreateSprite(texture);
            cache.Add(preview, result);
            return result;
        }

        private Sprite CreateSprite(Texture2D tex)
        {
            // The sprite covers the whole texture, and its pivot sits at the centre (0.5, 0.5).
            return Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.one * .5f);
        }
    }
}
