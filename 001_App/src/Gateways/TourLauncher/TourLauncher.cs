using System;
using System.Linq;
using Core;
using Core.TourBuilder;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Core.TourModules.RegularModule;
using Core.TourModules.ShadowModule;
using Domain.Entities;
using Domain.Contracts.Legacy;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Zenject;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// The scene's tour launcher: it plays the current meta at its best resolution (the one downloads
    /// keep) under the root, keeps the rig of cameras where the spectator is, and tells when a tour
    /// starts or ends (also as the launch status that the tour's views follow) and when loading
    /// interrupts the view.
    /// </summary>
    public class TourLauncher : MonoBehaviour, ITourLauncherService, IInterruptionNotificator
    {
        [SerializeField] private Transform root;
        [SerializeField] private Transform rig;
        [SerializeField] private Transform leftEye;
        [SerializeField] private Transform rightEye;
        [SerializeField] private Camera monitorCamera;

        [Inject] private ICurrentMetaRepository currentMeta;
        [Inject] private CacheSupportAssetAccessor assets;
        [Inject] private HasHeadsetRepository headset;
        [Inject] private IOverlayController overlays;
        [Inject] private IActionController actions;
        [Inject] private IShadowController shadows;
        [Inject] private global::Domain.Contracts.ITourLaunchStatusHolder status;

        private readonly ReactiveProperty<ITourObject> tour = new ReactiveProperty<ITourObject>();
        private readonly Subject<bool> interruptions = new Subject<bool>();
        private CacheSupportTourLauncher launcher;

        /// <summary>
        /// The running tour, or null once it is stopped.
        /// </summary>
        public IObservable<ITourObject> OnTourChanged => tour;

        public IObservable<bool> InterruptionObservable => interruptions;

        /// <summary>
        /// Where the next tour starts (a tour action's point); null starts it at its meta's start
        /// point. A stop, also the one after a failed launch, forgets it.
        /// </summary>
        public IStartPoint StartPoint { private get; set; }

        public async UniTask<ITourObject> Launch()
        {
            launcher = new CacheSupportTourLauncher(assets, root, leftEye, rightEye, monitorCamera.fieldOfView, headset.Has,
                overlays, actions, shadows);
            launcher.InterruptionObservable.Subscribe(interruptions.OnNext);
            var meta = currentMeta.Get();
            tour.Value = await launcher.Launch(meta, meta.Resolutions.Max(), StartPoint);
            status.Set(new TourLaunchStatus.Playing(meta, meta.Resolutions.Max(), tour.Value));
            return tour.Value;
        }

        public async UniTask Stop()
        {
            tour.Value = null;
            StartPoint = null;
            if (launcher != null) await launcher.Stop();
            status.Set(new TourLaunchStatus.NothingIsHappening());
            rig.localPosition = Vector3.zero;
            rig.localRotation = Quaternion.identity;
        }

        private void LateUpdate()
        {
            var spectator = tour.Value?.GetModule<RegularModule>().Spectator;
            if (spectator != null) rig.SetPositionAndRotation(spectator.Position, spectator.Rotation);
        }
    }
}
