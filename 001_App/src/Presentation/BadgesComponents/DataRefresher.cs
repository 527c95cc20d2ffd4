/*
 * Loads estate or tour badges and hands each result set to BadgesController to rebuild the grid.
 * The data source is chosen from the isDemo flag and the gridMode field, which callers such as
 * WorldSpaceRouter set before calling Refresh. Each badge's view is filled by a binder that gets
 * previews from previewSource. Only the latest load stays subscribed, and Processing is true from
 * the start of a load until it fails or completes.
 */
using System;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Entities;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Zenject;
using Object = System.Object;

namespace App.Presentation.BadgesComponents
{
	using Domain.UseCases.Browsing;
	using Domain.UseCases;
	
	public class DataRefresher : MonoBehaviour
	{
		public bool isDemo = true;
		public bool Cold;
		public int EstateId;
		public string EstateName;
		public GridMode gridMode = GridMode.Estates;
		
		[Inject] private GetToursBadgesLocalThenRemoteIfPossible getToursBadgesLocalThenRemoteIfPossible;
		/// <summary>
		/// The demo variants are resolved by the "Demo" Zenject id; the null initializers only hold
		/// until injection runs.
		/// </summary>
		[Inject(Id = "Demo")] private GetToursBadgesLocalThenRemoteIfPossible getDemoToursBadgesLocalThenRemoteIfPossible = null;
		[Inject] private GetEstatesLocalThenRemoteIfPossible getEstatesLocalThenRemoteIfPossible;
		[Inject] GetPreviewImageUseCase getPreviewImageUseCase;
		[Inject(Id = "Demo")] private GetEstatesLocalThenRemoteIfPossible getDemoEstatesLocalThenRemoteIfPossible = null;
		
		[SerializeField] private BadgesController badgesController;

		private IDisposable processDisposable;
		
		[SerializeField] BadgesCreator tourBadgeCreator;
		[SerializeField] BadgesCreator estateBadgeCreator;

		private ReactiveProperty<bool> Processing = new ReactiveProperty<bool>(false);
		
		private PreviewSource previewSource;
		public BadgesGridHeader header;

		public void Refresh()
		{
			// The header title is set before the Cold check, so a cold switch to tours still shows
			// the estate name.
			if (gridMode == GridMode.Tours) header.Title = EstateName;
			// A cold refresh starts no load and leaves Processing and the current subscription
			// untouched, so the grid keeps whatever badges it already shows.
			if (Cold) return;

			Processing.Value = true;
			
			// Disposing the earlier subscription first keeps a slower, older load from rebuilding
			// the grid after a mode switch.
			processDisposable?.Dispose();

			if (gridMode == GridMode.Estates)
			{
				// The use case is chosen by isDemo.
				var useCase = isDemo ? 
					getDemoEstatesLocalThenRemoteIfPossible:
					getEstatesLocalThenRemoteIfPossible;
				
				// Every result set passed to onNext rebuilds the grid through estateBadgeCreator.
				// The binder casts each view to EstateBadgeView, so that creator must produce that
				// view type.
				this.processDisposable = useCase.Execute(rs =>
				{
					badgesController.Refresh(estateBadgeCreator,rs,
						(estate, view) =>
						{
							EstateBadgesBinder.Bind((EstateBadgeView)view, estate,
								previewSource.GetPreview
							);
						});
				},
				exception =>
				{
					Debug.Log(exception);
					Processing.Value = false;
				},
				() =>
				{
					Processing.Value = false;
				}
				);
				return;
			}
			if (gridMode == GridMode.Tours)
			{
				var useCase = isDemo ? 
					getDemoToursBadgesLocalThenRemoteIfPossible:
					getToursBadgesLocalThenRemoteIfPossible;
				
				// The tours use case takes EstateId as its argument and follows the same pattern
				// as the estates branch. Here tourBadgeCreator must produce TourBadgeView
				// instances.
				this.processDisposable = useCase.Execute(EstateId, rs =>
					{
						badgesController.Refresh(tourBadgeCreator,rs,
							(tour, view) =>
							{
								TourBadgesBinder.Bind(
									(TourBadgeView)view, tour,
									previewSource.GetPreview
								);
							});
					},
					exception =>
					{
						Debug.Log(exception);
						Processing.Value = false;
					},
					() =>
					{
						Processing.Value = false;
					}
					);
			}
		}
		public enum GridMode
		{
			Tours,
			Estates
		}
		
	}
}
