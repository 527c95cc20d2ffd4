using System;
using Core.TourBuilder;
using Core.TourModules.ModelModule;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// A running tour. The observers are its inputs: a point clicked in the scene (RawPoint), on
    /// the minimap of a floor (RawPoint2D), a turn of the view, a step, a point to go to. Dispose
    /// ends the tour.
    /// </summary>
    public interface ITourObject : IDisposable
    {
        /// <summary>True while the tour loads a point, false once it is shown.</summary>
        IObservable<bool> Processing { get; }

        IObservable<Exception> ErrorObservable { get; }

        /// <summary>Each point the spectator arrives at.</summary>
        IObservable<TourPoint> Point { get; }

        TourPoint CurrentTourPoint { get; }

        ISubject<Vector3> RawPoint { get; }

        IObserver<(Vector2 position, int floor)> RawPoint2D { get; }

        IObserver<Vector2> RotateSpectator { get; }

        IObserver<Vector3> MoveTowards { get; }

        IObserver<IStartPoint> TargetPoint { get; }

        MeshBoundaries GetMeshBoundaries();

        /// <summary>The module of type T, or null when the tour has none.</summary>
        T GetModule<T>();

        bool TryGetModule<T>(out T module);
    }
}
