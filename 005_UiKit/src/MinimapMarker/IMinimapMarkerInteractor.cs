/*
 * Streams the marker's 2D position and rotation angle, and forwards minimap clicks together with
 * their floor number.
 */
using UiKit.Base;
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerInteractor : IInteractor
    {
        IObservable<Vector2> PositionAsObservable();
        IObservable<float> RotationAsObservable();

        void Click(Vector2 position, int floor);
    }
}
