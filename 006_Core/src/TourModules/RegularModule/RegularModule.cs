using System;
using System.Collections.Generic;
using System.Threading;
using Core.TourBuilder;
using Core.TourBuilder.Spectators;
using Core.Utils;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Core.TourModules.RegularModule
{
    /// <summary>
    /// The regular view: the spectator inside the panorama of a point. Each point has its panorama
    /// object in its place, a ball a metre wide that a click from another point hits; only the
    /// current one shows, with its texture.
    /// </summary>
    public class RegularModule : ITourModule
    {
        private readonly Dictionary<int, Renderer> panoramas = new Dictionary<int, Renderer>();
        private readonly ReactiveProperty<bool> moving = new ReactiveProperty<bool>();
        private Renderer current;
        private bool enabled = true;

        public RegularModule(IEnumerable<TourPoint> points, ITourEnvironment environment)
        {
            Spectator = environment.Create("Spectator").AddComponent<Spectator>();
            foreach (var point in points)
            {
                var panorama = environment.Create(point.Title ?? point.Id.ToString());
                panorama.transform.SetPositionAndRotation(point.Position, point.Rotation);
                panorama.AddComponent<SphereCollider>();
                var renderer = panoramas[point.Id] = panorama.AddComponent<MeshRenderer>();
                renderer.material = new Material(Shader.Find("Unlit/Texture"));
                renderer.enabled = false;
            }
        }

        public Spectator Spectator { get; }

        /// <summary>Moves longer than this are teleports; the others take MoveDurationFromDistanceInSec.</summary>
        public float TeleportationDistance { get; set; } = float.MaxValue;

        public Func<float, float> MoveDurationFromDistanceInSec { private get; set; } = distance => 1;

        /// <summary>True while the spectator moves.</summary>
        public IObservable<bool> MovementStatusObservable => moving;

        /// <summary>Off while another view shows the tour: the panorama hides and the tour takes no move.</summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                if (current != null) current.enabled = value;
            }
        }

        public void Bind(ITourComposition composition)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Takes the spectator to the point (keeping the view's direction without a rotation), where
        /// its panorama replaces the last one.
        /// </summary>
        internal async UniTask Move(TourPoint target, Texture2D panorama, Quaternion? rotation, float? seconds, CancellationToken token)
        {
            var distance = Vector3.Distance(Spectator.Position, target.Position);
            await Fly(target.Position, rotation ?? Spectator.Rotation,
                seconds ?? (distance > TeleportationDistance ? 0 : MoveDurationFromDistanceInSec(distance)), token);
            if (current != null)
            {
                current.enabled = false;
                current.material.mainTexture = null;
            }
            current = panoramas[target.Id];
            current.material.mainTexture = panorama;
            current.enabled = enabled;
        }

        /// <summary>Takes the spectator there in that many seconds, easing in and out.</summary>
        public async UniTask Fly(Vector3 position, Quaternion rotation, float seconds, CancellationToken token)
        {
            var (from, turn) = (Spectator.Position, Spectator.Rotation);
            moving.Value = seconds > 0;
            try
            {
                await Tween.DoInOutCubicFloat(t => Spectator.transform.SetPositionAndRotation(
                    Vector3.Lerp(from, position, t), Quaternion.Slerp(turn, rotation, t)), 0, 1, seconds, token);
            }
            finally
            {
                moving.Value = false;
            }
        }

        /// <summary>Turns the view by x degrees to the left about the up axis and y about its own right.</summary>
        internal void Rotate(Vector2 degrees) => Spectator.transform.rotation =
            Quaternion.AngleAxis(-degrees.x, Vector3.up) * Spectator.Rotation * Quaternion.AngleAxis(degrees.y, Vector3.right);
    }
}
