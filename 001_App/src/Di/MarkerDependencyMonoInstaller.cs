/*
 * Zenject installer that hands scene objects assigned in the Unity inspector to dependency
 * injection. InstallBindings binds the position and rotation align markers, the controller and
 * camera markers and the VR manipulator, each as one shared instance. It also copies the assigned
 * material into a static holder, so code that does not use the container can read it.
 */
using App.Ui.VrUtils;
using UiKit.Rounded;
using UiKit.Utils;
using UnityEngine;
using UiKit.Utils.DumbTransform;
using Zenject;

namespace App.Di
{
    public class MarkerDependencyMonoInstaller : MonoInstaller
    {
        [SerializeField] 
        private DumbTransformAlignMarkerPosition markerPosition;
        [SerializeField] 
        private DumbTransformAlignMarkerRotation markerRotation;
        [SerializeField] 
        private VrControllerMarker vrControllerMarker;
        [SerializeField] 
        private CameraMarker cameraMarker;
        
        [SerializeField]
        private Gateways.TourLauncher.Vr.ManipulatorVR manVr;

        [SerializeField]
        private Material indMat;
        
        public override void InstallBindings()
        {
            // FromInstance serves the exact object set in the inspector, and NonLazy makes the
            // container resolve the binding while installing rather than on first request.
            Container.Bind<DumbTransformAlignMarkerPosition>().FromInstance(markerPosition).AsSingle().NonLazy();
            Container.Bind<DumbTransformAlignMarkerRotation>().FromInstance(markerRotation).AsSingle().NonLazy();
            Container.Bind<VrControllerMarker>().FromInstance(vrControllerMarker).AsSingle().NonLazy();
            Container.Bind<CameraMarker>().FromInstance(cameraMarker).AsSingle().NonLazy();
            Container.Bind<Gateways.TourLauncher.Vr.ManipulatorVR>().FromInstance(manVr).AsSingle().NonLazy();
            // This is a static assignment, not a binding, so any later run of an installer that
            // writes the holder replaces the value.
            StaticRoundedMaterialsHolder.indMat = indMat;
        }
    }
}
