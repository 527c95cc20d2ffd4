/*
 * Minimap state as streams: current floor texture, the floor map, the selected floor and the image
 * type. Setters are provided for floor and type.
 */
using UiKit.Base;
using System;
using System.Collections.Generic;

namespace UiKit.Minimap
{
    public interface IMinimapInteractor : IInteractor
    {
        IObservable<Uri> CurrentFloorTextureAsObservable();

        /// <summary>
        /// Floors are keyed by integer floor number, the same numbers that SetFloor and
        /// FloorAsObservable use.
        /// </summary>
        IObservable<Dictionary<int, string>> FloorsAsObservable();
        IObservable<int> FloorAsObservable();
        IObservable<MinimapImageType> ImageTypeAsObservable();

        void SetFloor(int floor);
        void SetType(MinimapImageType type);
    }
    /// <summary>
    /// Small and Large are the two image types that SetType accepts.
    /// </summary>
    public enum MinimapImageType
    {
        Small, Large
    }
}
