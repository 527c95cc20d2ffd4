using App.Presentation.Minimap;
using UniRx;
using UnityEngine;

namespace App.Gateways.TourLauncher.Vr
{
    /// <summary>
    /// What the headset's controllers ask of a tour: a shot at a point of the scene, a turn, a step
    /// along the view, a shot at a point of the minimap; and the VR minimap and its caption.
    /// </summary>
    public class ManipulatorVR : MonoBehaviour
    {
        public readonly Subject<Vector3> Shot = new Subject<Vector3>();
        public readonly Subject<Vector2> Drag = new Subject<Vector2>();
        public readonly Subject<int> MoveAlong = new Subject<int>();
        public readonly Subject<Vector2> IndirectShot = new Subject<Vector2>();

        public readonly ReactiveProperty<IMinimapDataSource> minimap = new ReactiveProperty<IMinimapDataSource>();

        public VrMinimapChin vrMinimapChin;
    }
}
