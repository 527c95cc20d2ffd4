using System;
using System.Threading;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using Core.TourModules.ModelModule;
using UniRx;
using UnityEngine;

namespace Core.TourModules.DollhouseModule
{
    /// <summary>
    /// The dollhouse view of a tour: the spectator leaves the panoramas for a place where the
    /// whole model is in view (looking down at it, the way it looked), and comes back to its point.
    /// Each way takes Duration seconds; a new request turns a transition round where it is. A click
    /// in the dollhouse brings the view back.
    /// </summary>
    public class DollhouseModule : ITourModule
    {
        /// <summary>
        /// The To states last while a flight runs; the Is states are set only when a flight ends
        /// without being cancelled.
        /// </summary>
        public enum DollhouseModuleTransactionState
        {
            IsRegular,
            ToDollhouse,
            IsDollhouse,
            ToRegular
        }

        private const float Duration = 1.5f;
        private readonly float cameraFov;
        private readonly MeshBoundaries meshBoundaries;
        private readonly DefaultDollhouseModuleAssetsProvider assets;
        private readonly ITourEnvironment environment;
        private ITourObject tour;
        private RegularModule.RegularModule regular;
        private MeshRenderer model;
        /// <summary>
        /// The spectator's rotation when it left the regular view; the way back flies to it, and
        /// the dollhouse view keeps its yaw.
        /// </summary>
        private Quaternion back;
        /// <summary>
        /// Cancelled and replaced on each Transit, so only the latest flight holds a live token.
        /// </summary>
        private CancellationTokenSource transition = new CancellationTokenSource();
        private IDisposable clicks;

        public DollhouseModule(float cameraFov, MeshBoundaries meshBoundaries, DefaultDollhouseModuleAssetsProvider assets,
            ITourEnvironment environment)
        {
            this.cameraFov = cameraFov;
            this.meshBoundaries = meshBoundaries;
            this.assets = assets;
            this.environment = environment;
        }

        public ReactiveProperty<DollhouseModuleTransactionState> TransactionState { get; } =
            new ReactiveProperty<DollhouseModuleTransactionState>(DollhouseModuleTransactionState.IsRegular);

        /// <summary>
        /// Only the regular view shows the panoramas; the way out and back counts as dollhouse.
        /// </summary>
        public bool IsInDollhouse => TransactionState.Value != DollhouseModuleTransactionState.IsRegular;

        public IObservable<bool> IsInDollhouseAsObservable => TransactionState
            .Select(state => state != DollhouseModuleTransactionState.IsRegular)
            .DistinctUntilChanged();

        public void Bind(ITourComposition composition)
        {
            tour = composition;
            regular = composition.GetModule<RegularModule.RegularModule>();
            var go = environment.Create("Dollhouse");
            go.AddComponent<MeshFilter>();
            model = go.AddComponent<MeshRenderer>();
            model.material = new Material(Shader.Find("Unlit/Texture"));
            model.enabled = false;
            // Only clicks after the dollhouse is fully reached count, so a click during a flight
            // does not turn it round.
            clicks = composition.RawPoint
                .Where(_ => TransactionState.Value == DollhouseModuleTransactionState.IsDollhouse)
                .Subscribe(_ => ToRegular());
        }

        public void ToDollhouse() => Transit(true);

        public void ToRegular() => Transit(false);

        private async void Transit(bool toDollhouse)
        {
            // Saved only from the regular state, so a reversed transition returns to the rotation
            // from before the first flight, not to one taken mid-flight.
            if (!IsInDollhouse) back = regular.Spectator.Rotation;
            transition.Cancel();
            transition = new CancellationTokenSource();
            var token = transition.Token;
            TransactionState.Value = toDollhouse ? DollhouseModuleTransactionState.ToDollhouse : DollhouseModuleTransactionState.ToRegular;
            try
            {
                // The way back goes to the current point's position with the saved rotation.
                var (position, rotation) = (tour.CurrentTourPoint.Position, back);
                if (toDollhouse)
                {
                    regular.Enabled = false;
                    var filter = model.GetComponent<MeshFilter>();
                    // The mesh loads once and is kept; the texture is reloaded from the current
                    // point each time.
                    if (filter.sharedMesh == null) filter.sharedMesh = await assets.GetModel(token);
                    model.material.mainTexture = await assets.GetPanorama(tour.CurrentTourPoint.Id, token);
                    model.enabled = true;
                    // Far enough for the box's sphere to fill the view's height.
                    var look = Quaternion.Euler(45, back.eulerAngles.y, 0);
                    var box = meshBoundaries.Bounds;
                    // d = extents.magnitude / sin(fov / 2) fits the bounding sphere in the view.
                    // With a magnitude of 10 and a fov of 60, d = 10 / 0.5 = 20 metres back from
                    // the centre, pitched 45 degrees down.
                    position = box.center - look * Vector3.forward * (box.extents.magnitude / Mathf.Sin(cameraFov * Mathf.Deg2Rad / 2));
                    rotation = look;
                }
                await regular.Fly(position, rotation, Duration, token);
                // Reached only if the flight was not cancelled, so a superseded Transit never
                // swaps the views.
                model.enabled = toDollhouse;
                regular.Enabled = !toDollhouse;
                TransactionState.Value = toDollhouse ? DollhouseModuleTransactionState.IsDollhouse : DollhouseModuleTransactionState.IsRegular;
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void Dispose()
        {
            // A pending Transit then ends in its empty catch, leaving the state as it was.
            transition.Cancel();
            clicks?.Dispose();
        }
    }
}
