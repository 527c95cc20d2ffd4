/*
 * Streams minimap clicks from an input source as 2D positions.
 */
using System;
using UnityEngine;

namespace UiKit.MinimapMarker.Input
{
    public interface IMinimapInput
    {
        IObservable<Vector2> Click { get; }
    }
}
