/*
 * Connects an IMinimapDataSource to the marker, the map view and the floor selector. Assigning
 * DataSource drops the subscriptions to the previous source. It then mirrors the new source's
 * marker position, rotation and floor into the views, reloads the map texture on every floor
 * change and fills the selector's floor list. A floor picked in the selector is written back to
 * the source's Floor, which goes through the same reload path. Expand and Fold switch between
 * large and small images and reload. SyncMinimapTexture hides the map when no texture comes back.
 */
using App.Presentation.Minimap;
using UnityEngine;
using UniRx;
using TextureResult = UniRx.Async.UniTask<UnityEngine.Texture2D>;
using MetaPresentation = System.ValueTuple<Core.Utils.TourMetaDataDeserializing.TourMetaData, System.Uri>;
using System;
using System.Linq;

namespace App.Presentation
{
    public class MinimapWrapper : MonoBehaviour
    {
        // Marker
        [SerializeField]
        Marker marker;

        // Map
        [SerializeField]
        MinimapView view;

        // It should probably be part of the parent MinimapView class
        [SerializeField]
        protected GameObject minimapViewContainer;

        [SerializeField]
        protected FloorSelector floorSelector;

        /// <summary>
        /// The image size is shared by Expand, Fold and every texture load.
        /// </summary>
        protected MinimapImageType type;
        
        [NonSerialized]
        public ReactiveProperty<IMinimapDataSource> DataSource = new ReactiveProperty<IMinimapDataSource>();

        [NonSerialized]
        public readonly ReactiveCommand Expand = new ReactiveCommand();
        [NonSerialized]
        public readonly ReactiveCommand Fold = new ReactiveCommand();

        [NonSerialized]
        public readonly ReactiveCommand Open = new ReactiveCommand();
        [NonSerialized]
        public readonly ReactiveCommand Close = new ReactiveCommand();

        /// <summary>
        /// This holds subscriptions to the current source only. It is cleared whenever a new source
        /// arrives.
        /// </summary>
        private readonly CompositeDisposable sourceSubscriptions = new CompositeDisposable();

        private void Awake()
        {
            Expand.Subscribe(unit =>
            {
                type = MinimapImageType.Large;
                // The load is not awaited, so the map updates when the texture arrives.
                SyncMinimapTexture();
            });
            Fold.Subscribe(unit =>
            {
               type = MinimapImageType.Small;
                SyncMinimapTexture();
            });

            // Floor is a ReactiveProperty, so subscribing replays the current floor and loads its
            // texture straight away. A new source ends the subscriptions to the one before.
            DataSource
                .Where(source => source != null)
                .Subscribe(source =>
                {
                    sourceSubscriptions.Clear();
                    DataSource.Value.MarkerPosition.Subscribe(position => marker.Position = position).AddTo(sourceSubscriptions);
                    DataSource.Value.MarkerRotation.Subscribe(q => marker.Rotation = q).AddTo(sourceSubscriptions);

                    DataSource.Value.Floor.Subscribe(i => floorSelector.Floor = i).AddTo(sourceSubscriptions);
                    DataSource.Value.Floor.Subscribe(i => SyncMinimapTexture()).AddTo(sourceSubscriptions);
                    
                    floorSelector.SetFloors(DataSource.Value.Floors);
                });
            
            // Writing the source's Floor runs the Floor subscriptions above, which update the
            // selector and reload the texture.
            floorSelector.DidSelect.Subscribe(i => DataSource.Value.Floor.Value = i);
        }

        async UniRx.Async.UniTask<Texture2D> GetCurrentFloorTexture()
        {
            // With no source, there is nothing to load and the map is hidden.
            if (DataSource == null || !DataSource.HasValue || DataSource.Value == null)
            {
                return null;
            }
            
            return await DataSource.Value.GetCurrentFloorTexture(type);
        }
        

        protected virtual async UniRx.Async.UniTask<bool> SyncMinimapTexture()
        {
            var texture = await GetCurrentFloorTexture();

            // A null texture (no source, or no image for this floor and size) hides the map
            // container instead of showing an empty view.
            if (texture == null)
            {
                minimapViewContainer.SetActive(false);
                return false;
            }

            minimapViewContainer.SetActive(true);

            view.SetTexture(texture);
            // The marker basis is set after SetTexture, so it reads view.Size as it stands with
            // the new texture.
            marker.SetBasis(view.Size);

            return true;
        }
    }
}
