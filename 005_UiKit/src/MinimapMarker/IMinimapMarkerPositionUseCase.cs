/*
 * Two use cases, streaming the minimap marker's 2D position and its rotation angle.
 */
using System;
using Domain.UseCases;

namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerPositionUseCase
    {
        IObservable<UnityEngine.Vector2> Observe();
    }

    public interface IMinimapMarkerRotationUseCase
    {
        IObservable<float> Observe();
    }
}
