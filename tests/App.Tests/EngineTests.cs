/*
 * Runs the tour engine outside the player on one tour of three points, driven frame by frame
 * through PlayerLoop. Build deserializes the fixed meta and gives the builder a fake file source;
 * when asked, it also adds a dollhouse module over the model's bounds. The tests feed clicks, map
 * clicks, steps and target points into the tour's input streams, then check the current point and
 * the spectator's pose. The expected positions show the axis mapping: the meta point [20, 0, 4.6]
 * puts the spectator at (-20, 4.6, 0), so Unity x is minus meta x and Unity y is meta z.
 */
using System;
using System.Linq;
using System.Threading;
using Core;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using Core.TourModules.DollhouseModule;
using Core.TourModules.RegularModule;
using Core.Utils.TourMetaDataDeserializing;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Xunit;
using Phase = Core.TourModules.DollhouseModule.DollhouseModule.DollhouseModuleTransactionState;

namespace App.Tests
{
    /// <summary>
    /// The tour engine's rules on a tour of three points (A and B on floor 1, C far away on floor
    /// 2) inside a model: moves, floors, the dollhouse and the start points.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// Point 1 is the start. A and B stand 2 m apart on floor 1, and C is 18 m from B and 3 m
        /// higher, on floor 2.
        /// </summary>
        private const string Meta = @"{""id"": 1, ""resolutions"": [1], ""start"": 1, ""model"": ""m.obj"", ""points"": {
            ""1"": {""floor"": 1, ""title"": ""A"", ""position"": [0, 0, 1.6], ""panoramas"": {""1"": ""a""}},
            ""2"": {""floor"": 1, ""title"": ""B"", ""position"": [2, 0, 1.6], ""panoramas"": {""1"": ""b""}},
            ""3"": {""floor"": 2, ""title"": ""C"", ""position"": [20, 0, 4.6], ""panoramas"": {""1"": ""c""}}}}";

        /// <summary>Any panorama, and a box of 22 x 4 x 6 m in the meta's axes.</summary>
        private sealed class Files : ITextureProvider, IStringProvider
        {
            /// <summary>
            /// Every panorama is a tiny texture named after its URI, so no real image is needed.
            /// </summary>
            public UniTask<Texture2D> GetTexture(Uri uri, CancellationToken token = default) =>
                UniTask.FromResult(new Texture2D(2, 1) { name = uri.ToString() });

            /// <summary>
            /// The model is one face over four vertices, spanning x -1 to 21, y -2 to 2 and z 0 to
            /// 6 in the meta's axes.
            /// </summary>
            public UniTask<string> GetString(Uri uri, CancellationToken token = default) =>
                UniTask.FromResult("v -1 -2 0\nv 21 -2 0\nv 21 2 0\nv -1 2 6\nf 1 2 3 4\n");
        }

        private static ITourObject Build(IStartPoint start = null, bool dollhouse = false)
        {
            TestEnvironment.Fresh();
            // The floor mapping returns each floor number unchanged.
            var meta = TourMetaDataDeserializer.Execute(Meta, "en", floor => floor);
            var files = new Files();
            var environment = new DefaultTourEnviroment(new GameObject("Tour").transform);
            return TestEnvironment.Await(Launch());

            async UniTask<ITourObject> Launch() => await TourBuilder.Build(new DefaultTourDetailsProvider(meta),
                new DefaultTourAssetsProvider(meta, files, files, 1, null), environment, tour =>
                {
                    // The module is added in the builder's setup callback, using the bounds of the
                    // mesh the tour has just loaded.
                    if (dollhouse) tour.AddModule(new DollhouseModule(60, tour.GetMeshBoundaries(),
                        new DefaultDollhouseModuleAssetsProvider(files, files, meta), environment));
                }, start);
        }

        private static Transform Spectator(ITourObject tour) => tour.GetModule<RegularModule>().Spectator.transform;

        private static void Until(ITourObject tour, string title) =>
            Assert.True(PlayerLoop.RunUntil(() => tour.CurrentTourPoint.Title == title), tour.CurrentTourPoint.Title);

        [Fact]
        public void AClickOrAStepGoesToTheNearestPointSmoothlyWithinTheTeleportDistanceKeepingTheView()
        {
            var tour = Build();
            var regular = tour.GetModule<RegularModule>();
            (regular.TeleportationDistance, regular.MoveDurationFromDistanceInSec) = (5, distance => 1);
            var moving = regular.MovementStatusObservable.ToReactiveProperty();
            var view = Spectator(tour).rotation;

            // The click, mapped to Unity axes, is nearest B at (-2, 1.6, 0). A and B are 2 m
            // apart, well within 5, so B is reached by a smooth move.
            tour.RawPoint.OnNext(new Vector3(-1.8f, 0, 0.3f));
            PlayerLoop.RunFor(0.5f);
            Assert.True(moving.Value);
            // Halfway through the move, the current point is still A: it changes only on arrival.
            Assert.Equal("A", tour.CurrentTourPoint.Title);
            Until(tour, "B");
            Assert.False(moving.Value);
            Assert.True(Quaternion.Angle(view, Spectator(tour).rotation) < 0.01f);

            // C at (-20, 4.6, 0) is 18 m from B, beyond the teleport distance, so it is reached
            // within one frame.
            tour.RawPoint.OnNext(new Vector3(-19, 3, 0));
            PlayerLoop.Frame();
            Assert.Equal("C", tour.CurrentTourPoint.Title);
            Assert.True(Vector3.Distance(new Vector3(-20, 4.6f, 0), Spectator(tour).position) < 1e-3f);

            // In Unity axes, B lies at +x from C, so a step along Vector3.right leads back to B.
            tour.MoveTowards.OnNext(Vector3.right);
            Until(tour, "B");
        }

        [Fact]
        public void AClickOnTheMapGoesToTheNearestPointOfItsFloor()
        {
            var tour = Build();

            // A map click carries a 2D point and a floor. Only C is on floor 2, so it is chosen
            // even though A sits right at (0, 0).
            tour.RawPoint2D.OnNext((new Vector2(0, 0), 2));

            Until(tour, "C");
            // In Unity x, B is at -2 and A at 0, so B is nearer to -19 (17 against 19); in meta x,
            // A would have been nearer.
            tour.RawPoint2D.OnNext((new Vector2(-19, 0), 1));
            Until(tour, "B");
        }

        [Fact]
        public void TheDollhouseGoesOutAndBackAndTurnsRoundWhenAskedOnTheWay()
        {
            var tour = Build(dollhouse: true);
            var dollhouse = tour.GetModule<DollhouseModule>();
            var phase = dollhouse.TransactionState;
            var seen = new System.Collections.Generic.List<Phase>();
            // The first IsRegular in the expected list is the value in place when subscribing,
            // recorded before any request.
            phase.Subscribe(p => seen.Add(p));

            dollhouse.ToDollhouse();
            Assert.True(PlayerLoop.RunUntil(() => phase.Value == Phase.IsDollhouse));
            // In the dollhouse, the spectator stands outside the model's bounds.
            Assert.False(tour.GetMeshBoundaries().Bounds.Contains(Spectator(tour).position));
            // A click during the dollhouse brings the view back to regular, at point A's position
            // (0, 1.6, 0).
            tour.RawPoint.OnNext(Vector3.zero);
            Assert.True(PlayerLoop.RunUntil(() => phase.Value == Phase.IsRegular));
            Assert.Equal(new[] { Phase.IsRegular, Phase.ToDollhouse, Phase.IsDollhouse, Phase.ToRegular, Phase.IsRegular }, seen);
            Assert.True(Vector3.Distance(new Vector3(0, 1.6f, 0), Spectator(tour).position) < 1e-3f);

            seen.Clear();
            dollhouse.ToDollhouse();
            PlayerLoop.RunFor(0.5f);
            // Asked back halfway through, the transition turns round without ever reaching
            // IsDollhouse.
            dollhouse.ToRegular();
            Assert.True(PlayerLoop.RunUntil(() => phase.Value == Phase.IsRegular));
            Assert.Equal(new[] { Phase.ToDollhouse, Phase.ToRegular, Phase.IsRegular }, seen);
        }

        [Fact]
        public void ATourStartsAtItsStartLookingAlongTheMetaXOrWhereAStartPointSays()
        {
            var tour = Build();
            Assert.Equal("A", tour.CurrentTourPoint.Title);
            // With no start point, the view looks along meta +x, which is Unity's left.
            Assert.True(Vector3.Distance(Vector3.left, Spectator(tour).forward) < 1e-4f);

            var turn = Quaternion.Euler(0, 30, 0);
            Assert.Equal("B", Build(new SkyboxPoint(2, turn)).CurrentTourPoint.Title);
            Assert.True(Quaternion.Angle(turn, Spectator(Build(new SkyboxPoint(2, turn))).rotation) < 0.01f);
            // The kept position (-15, 0, 0) is 5 m from C and 13 m from B along x, so the tour
            // starts at C.
            Assert.Equal("C", Build(new StartPointKeepPosition(new Vector3(-15, 0, 0), turn)).CurrentTourPoint.Title);

            tour = Build();
            tour.TargetPoint.OnNext(new TimePoint(3, null, 2));
            // The move to C has not happened after 1.5 s, but it does happen later.
            PlayerLoop.RunFor(1.5f);
            Assert.Equal("A", tour.CurrentTourPoint.Title);
            Until(tour, "C");
        }
    }
}
