/*
 * Supplies a minimap's data from tour metadata and an injected texture loader. Floors maps each
 * floor id to its title, using the id itself when there is no title. The current Floor starts at
 * the floor of the tour's start point. GetTexture picks the floor's large or small image URI and
 * loads it through the injected function. It returns null when the floor id is unknown or that
 * image is missing. The marker and click members are reactive holders that this class creates but
 * does not write to.
 */
using App.Presentation.Minimap;
using UnityEngine;
using Core.Utils.TourMetaDataDeserializing;
using TextureResult = UniRx.Async.UniTask<UnityEngine.Texture2D>;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx;

namespace App.Presentation
{
    public class MinimapDataSource : IMinimapDataSource
    {
        readonly TourMetaData meta;

        /// in try to get texture from path Uri 
        Func<Uri, CancellationToken, TextureResult> getTexture;

        public ReactiveProperty<int> Floor { get; } = new ReactiveProperty<int>();

        public ReactiveProperty<Vector2> MarkerPosition { get; } = new ReactiveProperty<Vector2>();
        public ReactiveProperty<float> MarkerRotation { get; } = new ReactiveProperty<float>();

        public ReactiveCommand<Vector2> Click { get; } = new ReactiveCommand<Vector2>();

        public MinimapDataSource(TourMetaData meta, Func<Uri, CancellationToken, TextureResult> getTexture)
        {
            this.meta = meta;
            this.getTexture = getTexture;

            // A floor without a title shows its numeric id, for example "2".
            Floors = meta.Floor.ToDictionary(pair => pair.Key, pair => pair.Value.Title ?? pair.Key.ToString());
            Floor.Value = meta.Points[meta.StartTourPointId].FloorId;
        }

        /// <summary>
        /// Always loads for whatever floor is current when it is called.
        /// </summary>
        public TextureResult GetCurrentFloorTexture(MinimapImageType imageType, CancellationToken cancellationToken = default)
            => GetTexture(Floor.Value, imageType, cancellationToken);

        public async TextureResult GetTexture(int floorId, MinimapImageType imageType, CancellationToken cancellationToken = default)
        {
            if (!meta.Floor.ContainsKey(floorId))
                return null;

            var floor = meta.Floor[floorId];

            // Large uses BigImage, and every other image type uses SmallImage.
            var textureUri = imageType == MinimapImageType.Large
                ? floor.BigImage
                : floor.SmallImage;

            if (textureUri == null)
                return null;

            return await getTexture(textureUri, cancellationToken);
        }

        public Dictionary<int, string> Floors { get; }
    }
}
