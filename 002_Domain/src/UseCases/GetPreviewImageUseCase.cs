/*
 * Returns a preview texture for a URI. It looks in the texture cache first, and otherwise
 * downloads the texture through Texture2DAccessor and stores it for later calls.
 */
namespace Domain.UseCases
{
    using System;
    using System.Linq;
    using System.Threading;

    using Core.DefaultBehaviours;

    using Domain.Contracts.Cache;

    using UniRx;
    using UniRx.Async;

    using UnityEngine;

    [Obsolete("Moved out from domain")]
    public class GetPreviewImageUseCase
    {
        private readonly ICache<Uri, Texture2D> previewCache;

        public GetPreviewImageUseCase(ICache<Uri, Texture2D> previewCache)
        {
            this.previewCache = previewCache;
        }

        public async UniTask<Texture2D> ExecuteAsync(Uri uri, CancellationToken cancellationToken = default)
        {
            var img = await this.previewCache.Get(uri, cancellationToken);

            if (img != null)
                return img;

            img = await Texture2DAccessor.Get(uri, cancellationToken);

            // A null result is not cached, so the next call tries the download again, and the
            // caller still receives null.
            if (img != null)
                this.previewCache.Put(uri, img);

            return img;
        }
    }
}
