/*
 * When the object wakes, runs the demo-session use case and then session restore, then destroys
 * only this component and leaves its GameObject in place.
 */
using Domain.UseCases.Authorization;
using Domain.UseCases.Browsing;
using UnityEngine;
using Zenject;

namespace App.Presentation {
    public class StartSessions : MonoBehaviour {
        [Inject] StartDemoSessionUseCase startDemoSessionUseCase;
        [Inject] RestoreSessionUseCase restoreSessionUseCase;
        private void Awake() {
            startDemoSessionUseCase.Execute();
            restoreSessionUseCase.Execute();
            Destroy(this);
        }
    }
}
