/*
 * Supplies a minimap with floor names by id, the reactive current floor, marker position and
 * rotation, a click command, and async Small or Large floor textures.
 */
using System.Collections.Generic;
using UniRx.Async;
using UniRx;
using UnityEngine;

namespace App.Presentation.Minimap
{
    public interface IMinimapDataSource
    {
        Dictionary<int, string> Floors { get; }
        ReactiveProperty<int> Floor { get; }
        ReactiveProperty<Vector2> MarkerPosition { get; }
        ReactiveProperty<float> MarkerRotation { get; }
        ReactiveCommand<Vector2> Click { get; }

        /// <summary>
        /// Omitting the token passes a default CancellationToken, which never cancels the load.
        /// </summary>
        UniTask<Texture2D> GetCurrentFloorTexture
            (MinimapImageType imageType, 
                System.Threading.CancellationToken cancellationToken = new System.Threading.CancellationToken());

        UniTask<Texture2D> GetTexture(int floorId, MinimapImageType imageType,
            System.Threading.CancellationToken cancellationToken = new System.Threading.CancellationToken());
    }
}
