/*
 * Builds a tour from its metadata, using assets served through a cache-backed accessor, and tears
 * it down again. Launch first disposes any previous tour, then creates a fresh environment and
 * asset provider and awaits TourBuilder.Build. Build calls BuildExtraModules with the composition,
 * which adds optional modules according to the metadata, the headset flag and the configuration.
 * The built tour's Processing stream is forwarded to InterruptionObservable. The environment and
 * tour object are state shared by Launch, Stop and Dispose, and each Launch replaces both.
 */
using System;
using Domain.Contracts;
using Gateways;
using Core;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;
using Core.TourModules.ActionModule;
using Core.TourModules.AudioModule;
using Core.TourModules.BinocularModule;
using Core.TourModules.DollhouseModule;
using Core.TourModules.OverlayModule;
using Core.TourModules.RegularModule;
using Core.TourModules.ShadowModule;
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Rounded;
using UnityEngine;
using UniRx;

namespace App.Gateways.TourLauncher
{
    public class CacheSupportTourLauncher : ITourLauncher, IInterruptionNotificator
    {
        /// <summary>
        /// Reassigned on every Launch before the builder runs. BuildExtraModules hands it to the
        /// dollhouse and binocular modules, so it must be set before that callback fires.
        /// </summary>
        private ITourEnvironment environment;
        private ITourObject tourObject;
        private readonly CacheSupportAssetAccessor assetAccessor;
        private readonly Transform rootTransform;
        private readonly Transform leftEyeTransform;
        private readonly Transform rightEyeTransform;

        private readonly IOverlayController overlayController;
        private readonly IActionController actionController;
        private readonly IShadowController shadowController;

        private readonly float cameraFieldOfView;
        private readonly bool hasHeadset;

        /// <summary>
        /// Relays values from each launched tour's Processing stream. It belongs to the launcher
        /// rather than to a tour, so subscribers keep their subscription across launches.
        /// </summary>
        private readonly ReactiveCommand<bool> interruptCommand = new ReactiveCommand<bool>();

        public IObservable<bool> InterruptionObservable => interruptCommand;

        public CacheSupportTourLauncher(
            CacheSupportAssetAccessor assetAccessor, 
            Transform rootTransform,
            Transform leftEyeTransform,
            Transform rightEyeTransform,
            float cameraFieldOfView,
            bool hasHeadset,
            IOverlayController overlayController,
            IActionController actionController,
            IShadowController shadowController)
        {
            this.assetAccessor = assetAccessor;
            this.rootTransform = rootTransform;
            this.leftEyeTransform = leftEyeTransform;
            this.rightEyeTransform = rightEyeTransform;
            this.cameraFieldOfView = cameraFieldOfView;
            this.hasHeadset = hasHeadset;
            this.overlayController = overlayController;
            this.actionController = actionController;
            this.shadowController = shadowController;
        }

        public async UniTask<ITourObject> Launch(
            TourMetaData meta, 
            int resolution, 
            IStartPoint startPoint = null)
        {
            // Tears down the previous tour and the objects its environment created before building
            // a new one.
            Dispose();

            var tourDetails = new DefaultTourDetailsProvider(meta);
            environment = new DefaultTourEnviroment(rootTransform);

            // The accessor is passed twice and fills both asset-source parameters of the provider.
            var assetsProvider =
                new DefaultTourAssetsProvider(meta, assetAccessor, assetAccessor, resolution, shadowController);

            var tour = await TourBuilder.Build(
                tourDetails,
                assetsProvider,
                environment,
                composition => {
                    // A failure during module setup is logged with an error message and then
                    // rethrown, so the awaited Build still sees the exception.
                    try
                    {
                        BuildExtraModules(composition, meta, resolution);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Что-то пошло не так в BuildExtraModules");
                        throw;
                    }
                },
                startPoint);

            tourObject = tour;

            // Each launch adds a subscription from the new tour's stream to the shared command.
            tourObject.Processing
                .Subscribe(data => interruptCommand.Execute(data));

            Debug.Log($"TourLauncher :: InterruptionObservable {UnityEngine.Time.realtimeSinceStartup}");

            return tour;
        }

        protected virtual void BuildExtraModules(
            ITourComposition composition,
            TourMetaData meta,
            int resolution)
        {
            // The dollhouse needs the model module's mesh boundaries, so the model module must
            // already be in the composition when this callback runs.
            if (meta.HasDollhouse)
            {
                var dollhouseModuleAssetsProvider =
                    new DefaultDollhouseModuleAssetsProvider(assetAccessor, assetAccessor, meta);
                var dollhouseModule =
                    new DollhouseModule(cameraFieldOfView, 
                        composition.GetModule<Core.TourModules.ModelModule.ModelModule>().MeshBoundaries,
                        dollhouseModuleAssetsProvider, environment);
                composition.AddModule(dollhouseModule);
            }

            Debug.Log($"Истинная бинокулярность {meta.HasBinocular}");
            // Stereo rendering from the two per-eye transforms is added only when the tour has
            // binocular data and a headset is present.
            if (meta.HasBinocular && this.hasHeadset)
            {
                var binocularAssetsProvider =
                    new DefaultBinocularTourAssetsProvider(meta, assetAccessor, resolution, shadowController);
                var binocularModule = new TrueBinocularModule(
                    leftEyeTransform,
                    rightEyeTransform, environment,
                    "binocularLeft",
                    "binocularRight",
                    binocularAssetsProvider);
                composition.AddModule(binocularModule);
            }

            composition.AddModule(new PointHandlerModule());
            
            if (meta.Audio != null)
            {
                var audioModule = new AudioModule(meta.Audio,
                    new DefaultAudioModuleAssetsProvider(assetAccessor));
                composition.AddModule(audioModule);
            }

            // When the tour has no overlays, the controller is given null; the action and shadow
            // branches below do the same for their controllers.
            if (meta.Overlays != null)
            {
                var overlayModule = new OverlayModule(meta.Overlays, overlayController);
                composition.AddModule(overlayModule);
            }
            else
            {
                overlayController.ChangeOverlay(null);
            }

            if (meta.Actions != null)
            {
                var actionModule = new ActionModule(meta.Actions, actionController);
                composition.AddModule(actionModule);
            }
            else
            {
                actionController.ChangeAction(null);
            }

            // Shadows need a non-empty list. The shadow module is inserted at index 0, so it comes
            // ahead of every module added so far.
            if (meta.Shadow != null && meta.Shadow.shadows != null && meta.Shadow.shadows.Count > 0)
            {
                var shadowModule = new ShadowModule(meta.Shadow, shadowController);
                composition.InsertModule(shadowModule, 0);
            }
            else
            {
                shadowController.ChangeShadow(null);
            }

            // The regular and model modules are taken from the composition, so both must already
            // have been added by the builder.
            var regularModule = composition.GetModule<RegularModule>();
            var mat = composition.GetModule<Core.TourModules.ModelModule.ModelModule>().MaterialController;
            var garbageCollectionModule = new GarbageCollectionModule();
            composition.AddModule(garbageCollectionModule);
            
            // With teleport off the distance is float.MaxValue, so no move teleports; with it on,
            // moves longer than the configured distance do.
            regularModule.TeleportationDistance = global::Domain.Entities.Configuration.Value<bool>(global::Domain.Entities.Cfg.Teleport)
                ? global::Domain.Entities.Configuration.Value<float>(global::Domain.Entities.Cfg.TeleportDistance)
                : float.MaxValue;
            
            // Every move lasts 1.5 seconds, whatever its distance d.
            regularModule.MoveDurationFromDistanceInSec = (d) => 1.5f;

            // With teleport on and a distance of zero or less, any move longer than zero
            // teleports. A binocular tour then switches the geometry renderers off for good and
            // returns before the movement subscription below; a non-binocular tour simply returns.
            if (global::Domain.Entities.Configuration.Value<bool>(global::Domain.Entities.Cfg.Teleport))
            {
                if (regularModule.TeleportationDistance <= 0)
                {
                    if (!meta.HasBinocular)
                    {
                        return;
                    }

                    Debug.Log(
                        "В туре есть бинокулярность, перемещение задано только телепортами. Рендереры геометрии отключены.");
                    mat.DisableRenderers();
                    return;
                }
            }

            // For binocular tours the geometry renderers follow movement status: they are on while
            // the status is true and off when it is false.
            if (meta.HasBinocular)
                regularModule.MovementStatusObservable.Subscribe(b =>
                {
                    if (b)
                    {
                        mat.EnableRenderers();
                    }
                    else
                    {
                        mat.DisableRenderers();
                    }
                });
        }

        private static bool IsLayerExists(string name)
        {
            return LayerMask.NameToLayer(name) > -1;
        }

        /// <summary>
        /// Disposal happens synchronously, so the returned task has already finished.
        /// </summary>
        public virtual UniTask Stop()
        {
            Dispose();
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// Disposes the tour, then destroys what the environment created. Only tourObject is set to
        /// null; environment keeps its reference until the next Launch replaces it.
        /// </summary>
        protected virtual void Dispose()
        {
            tourObject?.Dispose();
            environment?.DestroyEverythingCreated();

            tourObject = null;
        }
    }
}
