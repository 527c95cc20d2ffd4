using Core;
using UiKit.Overlay;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App.Gateways.TourLauncher.Mappers
{
    /// <summary>
    /// Per-keypress rotation step constants for TV keyboard control; horizontal and vertical are
    /// kept separate so each axis can be tuned alone. Maps the monitor's mouse and keyboard to the
    /// tour.
    /// </summary>
    public static class TvMapper
    {
        private const float keyRotationHorizontal = 5;
        private const float keyRotationVertical = 5;

        /// <summary>
        /// A left click on the scene (not on the UI) shoots the point of the scene it hits, as seen
        /// by the main camera; a click on an overlay that has actions runs them instead, and one
        /// without goes through it.
        /// </summary>
        public static void Map(ITourObject tourObject, CompositeDisposable disposable)
        {
            Observable.EveryUpdate()
                .Where(_ => Input.GetMouseButtonDown(0) && Camera.main != null && !EventSystem.current.IsPointerOverGameObject())
                .Subscribe(_ =>
                {
                    if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, float.PositiveInfinity,
                            Physics.DefaultRaycastLayers & ~LayerMask.GetMask("tourignorecollider"))) return;
                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("tourinteractable"))
                        hit.collider.GetComponentInParent<IOverlayElement>()?.Click();
                    else
                        tourObject.RawPoint.OnNext(hit.point);
                })
                .AddTo(disposable);

            // Each press of an arrow key turns the view a step that way (RotateSpectator turns x
            // degrees to the left and y down).
            foreach (var (key, turn) in new[]
                     {
                         (KeyCode.LeftArrow, Vector2.right * keyRotationHorizontal), (KeyCode.RightArrow, Vector2.left * keyRotationHorizontal),
                         (KeyCode.UpArrow, Vector2.down * keyRotationVertical), (KeyCode.DownArrow, Vector2.up * keyRotationVertical)
                     })
                Observable.EveryUpdate()
                    .Where(_ => Input.GetKeyDown(key))
                    .Subscribe(_ => tourObject.RotateSpectator.OnNext(turn))
                    .AddTo(disposable);
        }
    }
}
