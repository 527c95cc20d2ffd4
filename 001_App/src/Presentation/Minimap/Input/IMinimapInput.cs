/*
 * Exposes minimap clicks as an observable stream of Vector2 positions.
 */
using System;
using UnityEngine;

namespace App.Presentation.Minimap.Input
{
    public interface IMinimapInput
    {
        IObservable<Vector2> Click { get; }
    }
}
