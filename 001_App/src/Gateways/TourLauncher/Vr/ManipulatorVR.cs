using System;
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

        [SerializeField] private App.Presentation.VrMinimapWrapper vrMinimap;

        /// <summary>
        /// The VR minimap's source: the minimap, with its chin, shows while it has one.
        /// </summary>
        public ReactiveProperty<IMinimapDataSource> minimap => vrMinimap.DataSource;

        public VrMinimapChin vrMinimapChin;

        private void Awake()
        {
            minimap.Subscribe(source => vrMinimap.gameObject.SetActive(source != null));
            // A click on the minimap is a shot at its point.
            minimap.Where(source => source != null).Select(source => (IObservable<Vector2>)source.Click).Switch().Subscribe(IndirectShot);
        }
    }
}
