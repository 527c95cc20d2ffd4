/*
 * Makes one panorama object per eye through the environment, parents it to the eye, and gives it
 * an unlit textured material. Every point the tour publishes loads that point's panorama and sets
 * it as the texture of both eyes.
 */
using System;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using UniRx;
using UnityEngine;

namespace Core.TourModules.BinocularModule
{
    /// <summary>
    /// A panorama for each eye of the headset, on the eye's layer (when the project has it), that
    /// follows the eye and shows the current point.
    /// </summary>
    public class TrueBinocularModule : ITourModule
    {
        private readonly Renderer[] eyes;
        private readonly DefaultBinocularTourAssetsProvider assets;
        private IDisposable points;

        public TrueBinocularModule(Transform leftEye, Transform rightEye, ITourEnvironment environment, string leftLayer,
            string rightLayer, DefaultBinocularTourAssetsProvider assets)
        {
            this.assets = assets;
            eyes = new[] { Eye(leftEye, leftLayer), Eye(rightEye, rightLayer) };

            Renderer Eye(Transform eye, string layer)
            {
                var go = environment.Create(layer);
                // Passing false keeps the object's local placement, so it sits relative to the eye
                // and moves with it.
                go.transform.SetParent(eye, false);
                // NameToLayer returns -1 for a layer name the project does not define, and the
                // object then keeps the layer it was created with.
                if (LayerMask.NameToLayer(layer) >= 0) go.layer = LayerMask.NameToLayer(layer);
                var renderer = go.AddComponent<MeshRenderer>();
                renderer.material = new Material(Shader.Find("Unlit/Texture"));
                return renderer;
            }
        }

        public void Bind(ITourComposition composition) => points = composition.Point.Subscribe(Show);

        /// <summary>
        /// Loads are not sequenced: when points come quickly, whichever load finishes last sets the
        /// texture. A failure only logs a warning.
        /// </summary>
        private async void Show(TourPoint point)
        {
            try
            {
                var panorama = await assets.GetPanorama(point.Id);
                foreach (var eye in eyes) eye.material.mainTexture = panorama;
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
        }

        public void Dispose() => points?.Dispose();
    }
}
