/*
 * Forces memory cleanup as a tour interruption module. GetInterruption runs a collection, yields
 * to the next Update, waits for pending finalizers, yields again and collects once more. Dispose
 * unloads unused Unity assets and then collects.
 */
using System;
using System.Threading;
using Core;
using Core.TourBuilder;
using Core.TourModules;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gateways {
    public class GarbageCollectionModule : IInterruptorModule {
        public void Dispose() {

            Resources.UnloadUnusedAssets ();
            System.GC.Collect();
        }

        public void Bind(ITourComposition composition) {
            
        }

        public async UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken) {
            GC.Collect();
            // Each yield moves the next step to a later frame, so the three steps do not all run
            // inside one frame.
            await UniTask.Yield(PlayerLoopTiming.Update);
            GC.WaitForPendingFinalizers();
            await UniTask.Yield(PlayerLoopTiming.Update);
            GC.Collect();
        }
    }
}
