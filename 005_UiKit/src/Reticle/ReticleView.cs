/*
 * Draws the world reticle from the presenter's state stream: Show subscribes Render, and Hide
 * clears the subscription. Render hides the reticle and shows the cursor when there is no position
 * or the hit is overlay UI. Otherwise it places the reticle, takes scale and color from the first
 * layer entry matching the hit layer, and swaps the icon when the reticle type changes. The last
 * applied entry and type are kept so unchanged frames skip material writes.
 */
using System;
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Reticle
{
    public class ReticleView : BaseView
    {
        [SerializeField] private Transform worldReticle;
        [SerializeField] private Material reticleMaterial;
        [SerializeField] private Texture2D regularIcon;
        [SerializeField] private Texture2D crossIcon;
        [SerializeField] private Color crossColor;
        [SerializeField] private float crossScale = 0.3f;
        [SerializeField] private ReticleInfo[] reticleInfo;

        [Inject] private ReticlePresenter reticlePresenter;
        private static readonly int MainTexHandle = Shader.PropertyToID("_MainTex");
        private static readonly int ColorHandle = Shader.PropertyToID("_Color");

        /// <summary>
        /// Clear, unlike Dispose, leaves the composite usable, so Show can subscribe again after
        /// Hide.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        private ReticleState.ReticleType? lastReticleType;
        private ReticleInfo lastReticleInfo;

        public override void Show()
        {
            Subscribe(reticlePresenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<ReticleState> obs)
        {
            obs.Subscribe(Render)
                .AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        private void Render(ReticleState state)
        {
            if (state == null || state.Position == null)
            {
                worldReticle.gameObject.SetActive(false);
                Cursor.visible = true;
                return;
            }
            if (state.Hit == ReticleState.ReticleObject.overlayUI)
            {
                worldReticle.gameObject.SetActive(false);                
                Cursor.visible = true;
                return;
            }
            worldReticle.gameObject.SetActive(true);
            // The system cursor stays visible in VR and is hidden outside VR while the world
            // reticle shows.
            if (state.IsVR)
            {
                Cursor.visible = true;
            }
            else
            {
                Cursor.visible = false;
            }
            state.Position.SetPosition(worldReticle);

            foreach (ReticleInfo info in reticleInfo)
            {
                if (info.IsCorrectLayer(state.Layer))
                {
                    // Skips reapplying when the same entry and type are already in place. The type
                    // check matters because the cross branch below overwrites scale and color.
                    if (lastReticleInfo == info && lastReticleType.HasValue && lastReticleType.Value == state.Type) break;
                    info.Set(worldReticle, reticleMaterial);
                    lastReticleInfo = info;
                    break;
                }
            }
            // Cross sets its own texture, color and scale after the layer entry has been applied,
            // while the regular branch only swaps the texture and keeps the entry's scale and
            // color. Going from cross back to regular with the same entry still reapplies that
            // entry above, because the type differs.
            if (!lastReticleType.HasValue || lastReticleType.Value != state.Type)
            {
                lastReticleType = state.Type;
                if (state.Type == ReticleState.ReticleType.cross)
                {
                    reticleMaterial.SetTexture(MainTexHandle, crossIcon);
                    reticleMaterial.SetColor(ColorHandle, crossColor);
                    worldReticle.localScale = crossScale * Vector3.one;
                }
                else
                {
                    reticleMaterial.SetTexture(MainTexHandle, regularIcon);
                }
            }
        }

        [System.Serializable]
        public class ReticleInfo
        {
            [SerializeField] private LayerMask layerMask;
            [SerializeField] private float scale;
            [SerializeField] private Color color;

            public bool IsCorrectLayer(int layer)
            {
                return Utils.RaycastUtil.ContainsLayerMask(layerMask, layer);
            }

            public void Set(Transform reticle, Material reticleMaterial)
            {
                reticle.localScale = scale * Vector3.one;
                reticleMaterial.SetColor(ColorHandle, color);
            }
        }
    }
}
