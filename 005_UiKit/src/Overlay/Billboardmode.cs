/*
 * Turns its object each frame to face the camera while Billboard is set and a camera marker is
 * injected. Outside VR it copies the camera's rotation. In VR, or while the mode is still unknown,
 * it points its forward axis away from the camera position.
 */
using UiKit.Action;
using UiKit.Utils;
using UiKit.Zenject;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay
{
    public class Billboardmode : MonoBehaviour, INeedInjectBeforeUse
    {
        public bool Billboard;
        [global::Zenject.Inject] private CameraMarker cameraMarker;
        [global::Zenject.Inject] private IChangeModeInteractor changeModeInteractor;

        private bool? isVR;

        private void Update()
        {
            if (cameraMarker != null && Billboard)
            {
                // The mode is read once and then kept current by the subscription, which AddTo
                // ends when this object is destroyed. Once isVR has a value, this block does not
                // subscribe again.
                if (!isVR.HasValue && changeModeInteractor != null)
                {
                    isVR = changeModeInteractor.Get();
                    changeModeInteractor.IsVRAsObservable()
                        .Subscribe(value =>
                        {
                            isVR = value;
                        })
                        .AddTo(this);
                }
                if (isVR.HasValue && !isVR.Value)
                {
                    transform.rotation = cameraMarker.gameObject.transform.rotation;
                    return;
                }
                else
                {
                    transform.rotation = Quaternion.LookRotation(transform.position - cameraMarker.gameObject.transform.position, Vector3.up);
                }
            }
        }
    }
}
