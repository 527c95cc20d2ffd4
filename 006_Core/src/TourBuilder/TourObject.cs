/*
 * Runs a tour over points keyed by id. Each input arrives on a subject, is turned into a target
 * point, and goes through Move. Move awaits every interruptor module in list order, loads the
 * point's panorama, and then has the RegularModule move the spectator there. Modules are kept in
 * insertion order, bound to this object when inserted, looked up by type and disposed in reverse
 * order. The moving flag lets only one move run at a time: an input that comes during a move is
 * ignored, not queued. Processing is true only until the panorama has loaded, and Point publishes
 * each point once it is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.DefaultBehaviours;
using Core.TourModules;
using Core.TourModules.ModelModule;
using Core.TourModules.RegularModule;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// A running tour: it goes from point to point, one move at a time; inputs that come while it
    /// moves, or while the regular view is off, are dropped.
    /// </summary>
    internal class TourObject : ITourComposition
    {
        /// <summary>
        /// SkyboxPoint and TimePoint ids index this dictionary directly, so an id that is not a key
        /// makes Move throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, TourPoint> points;
        private readonly DefaultTourAssetsProvider assets;
        private readonly List<ITourModule> modules = new List<ITourModule>();
        private readonly ReactiveProperty<bool> processing = new ReactiveProperty<bool>();
        private readonly Subject<Exception> errors = new Subject<Exception>();
        private readonly Subject<TourPoint> point = new Subject<TourPoint>();
        private readonly Subject<(Vector2 position, int floor)> rawPoint2D = new Subject<(Vector2 position, int floor)>();
        private readonly Subject<Vector2> rotateSpectator = new Subject<Vector2>();
        private readonly Subject<Vector3> moveTowards = new Subject<Vector3>();
        private readonly Subject<IStartPoint> targetPoint = new Subject<IStartPoint>();
        /// <summary>
        /// Dispose cancels this token. It is passed to the interruptions, the panorama load and the
        /// regular move, so a running move ends with OperationCanceledException, which the
        /// input-driven Go swallows.
        /// </summary>
        private readonly CancellationTokenSource disposed = new CancellationTokenSource();
        /// <summary>
        /// Set for the whole of Move, interruptions included. Go checks it, so every input that
        /// comes while it is set is dropped.
        /// </summary>
        private bool moving;

        public TourObject(Dictionary<int, TourPoint> points, DefaultTourAssetsProvider assets)
        {
            this.points = points;
            this.assets = assets;
            // A click goes to the point nearest to it, one on the map to the nearest on that floor,
            // a step to the nearest within 45 degrees of its direction.
            RawPoint.Subscribe(p => Go(Nearest(points.Values, x => (x.Position - p).sqrMagnitude)));
            // A map click compares only the x and z of each point with the 2D position, and only
            // among points on the given floor. A floor with no points gives null, and Go then does
            // nothing.
            rawPoint2D.Subscribe(p => Go(Nearest(points.Values.Where(x => x.Floor == p.floor),
                x => (new Vector2(x.Position.x, x.Position.z) - p.position).sqrMagnitude)));
            // Needs CurrentTourPoint, which is set only after a move finishes. A point at offset
            // (1,0,1) from here is exactly 45 degrees from d = (1,0,0), so it is excluded; one at
            // (2,0,1), about 26.6 degrees, is kept. The nearest kept point wins.
            moveTowards.Subscribe(d => Go(Nearest(points.Values.Where(x => x != CurrentTourPoint
                    && Vector3.Angle(x.Position - CurrentTourPoint.Position, d) < 45),
                x => (x.Position - CurrentTourPoint.Position).sqrMagnitude)));
            // Rotation skips the moving and Enabled checks and goes straight to the regular
            // module.
            rotateSpectator.Subscribe(d => Regular.Rotate(d));
            targetPoint.Subscribe(Go);
        }

        /// <summary>
        /// Looked up on every use, and null when no RegularModule has been added.
        /// </summary>
        private RegularModule Regular => GetModule<RegularModule>();

        public IObservable<bool> Processing => processing;
        public IObservable<Exception> ErrorObservable => errors;
        public IObservable<TourPoint> Point => point;
        public TourPoint CurrentTourPoint { get; private set; }
        public ISubject<Vector3> RawPoint { get; } = new Subject<Vector3>();
        public IObserver<(Vector2 position, int floor)> RawPoint2D => rawPoint2D;
        public IObserver<Vector2> RotateSpectator => rotateSpectator;
        public IObserver<Vector3> MoveTowards => moveTowards;
        public IObserver<IStartPoint> TargetPoint => targetPoint;

        public MeshBoundaries GetMeshBoundaries() => GetModule<ModelModule>().MeshBoundaries;

        /// <summary>
        /// The first module in list order that is assignable to T, or the default for T when there
        /// is none.
        /// </summary>
        public T GetModule<T>() => modules.OfType<T>().FirstOrDefault();

        public bool TryGetModule<T>(out T module) => (module = GetModule<T>()) != null;

        public void AddModule(ITourModule module) => InsertModule(module, modules.Count);

        /// <summary>
        /// The position matters: interruptions run in list order and Dispose works backwards
        /// through the list. Bind is called after the insert, so the module can already find itself
        /// through GetModule.
        /// </summary>
        public void InsertModule(ITourModule module, int index)
        {
            modules.Insert(index, module);
            module.Bind(this);
        }

        /// <summary>The first point, shown at once.</summary>
        public UniTask Start(IStartPoint start) => Move(start, 0);

        /// <summary>
        /// OrderBy keeps the input order for equal distances, so the first of several equally near
        /// points wins. An empty candidate set gives null.
        /// </summary>
        private static TourPoint Nearest(IEnumerable<TourPoint> candidates, Func<TourPoint, float> distance) =>
            candidates.OrderBy(distance).FirstOrDefault();

        private void Go(TourPoint target)
        {
            // The move keeps the spectator's current rotation. A null target, or the point already
            // shown, starts no move.
            if (target != null && target != CurrentTourPoint) Go(new SkyboxPoint(target.Id, Regular.Spectator.Rotation));
        }

        private async void Go(IStartPoint target)
        {
            // The check runs before any await, so a second input in the same frame sees moving
            // already true only after Move has set it.
            if (moving || !Regular.Enabled) return;
            try
            {
                // Passing null seconds lets a TimePoint's Duration set the length of the move.
                await Move(target, null);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                errors.OnNext(e);
            }
        }

        /// <summary>
        /// Runs the interruptions and loads the point's panorama (processing), then moves there.
        /// </summary>
        private async UniTask Move(IStartPoint start, float? seconds)
        {
            // A StartPointKeepPosition snaps to the point nearest its 3D position. Any other kind
            // of start throws before any flag is set.
            var (target, rotation) = start switch
            {
                SkyboxPoint p => (points[p.Id], p.Rotation),
                TimePoint p => (points[p.Id], p.Rotation),
                StartPointKeepPosition p => (Nearest(points.Values, x => (x.Position - p.Position).sqrMagnitude), p.Rotation),
                _ => throw new ArgumentException($"Unknown start point {start}"),
            };
            moving = true;
            processing.Value = true;
            try
            {
                // The loop awaits a copy of the list, one interruption after another, so a module
                // inserted meanwhile does not break the enumeration.
                foreach (var module in modules.OfType<IInterruptorModule>().ToList())
                    await module.GetInterruption(target, disposed.Token);
                var panorama = await assets.GetPanorama(target.Id, disposed.Token);
                // Processing is cleared before the regular move, so it covers the interruptions
                // and the loading but not the transition.
                processing.Value = false;
                // Explicit seconds win, so Start's 0 shows the point at once. Otherwise a
                // TimePoint's Duration is used, and for other points null is passed.
                await Regular.Move(target, panorama, rotation, seconds ?? (start as TimePoint)?.Duration, disposed.Token);
            }
            finally
            {
                // Reset even when a step throws or is cancelled, so later inputs are not locked
                // out.
                processing.Value = false;
                moving = false;
            }
            // Only a move that succeeds updates CurrentTourPoint and publishes Point. After a
            // failure both still refer to the previous point.
            CurrentTourPoint = target;
            point.OnNext(target);
        }

        /// <summary>Stops what runs and disposes the modules, the last added first.</summary>
        public void Dispose()
        {
            // Cancelling comes first, so awaits that are running stop before the modules they use
            // are disposed.
            disposed.Cancel();
            for (var i = modules.Count - 1; i >= 0; i--) modules[i].Dispose();
            point.OnCompleted();
        }
    }
}
