/*
 * Stores tour badges in the injected local database; each method calls the database synchronously
 * and wraps the result or completion in a UniTask.
 */
using App.Gateways.Database;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Entities;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UniRx.Async;
using UnityEngine;
using Zenject;

namespace App.Gateways.TourBadgeRepositories
{
	/// <summary>
	/// Репозиторий локальных превью
	/// </summary>
	public class LocalTourBadgesRepository : ILocalTourBadgesRepository, ITourBadgesRepository
	{
		/// <summary>
		/// Set by Zenject field injection, so it is null until the container has injected this
		/// instance.
		/// </summary>
		[Inject]
		private IDatabase database;

		#region ITourBadgesRepository

		/// <summary>
		/// Получить превью тура
		/// </summary>
		/// <param name="estateId">Id объекта</param>
		/// <returns>Превью</returns>
		public async UniTask<TourBadge[]> GetForEstate(int estateId)
		{
			Debug.Log($"LocalTourPreviewsRepository.GetForEstate()");

			var previews = database.GetToursPreviews(estateId);
			return previews.ToArray();
		}

		public async UniTask Save(int estateId, TourBadge[] tourBadges)
		{
			try
			{
				// Any exception is logged and not rethrown, so the returned task completes
				// normally even if the push failed.
				database.PushToursPreviews(tourBadges);
			}
			catch (Exception e)
			{
				Debug.Log($"LocalTourPreviewsRepository.Save() :: Faulted : {e}");
			}
		}

		public UniTask<TourBadge> GetByTourId(int tourId)
		{
			var preview = database.GetToursPreview(tourId);
			return UniTask.FromResult(preview);
		}

		public async UniTask SaveTour(TourBadge prw)
		{
			database.SaveToursPreview(prw);
		}

		public UniTask MarkTourAsOffline(int tourId)
		{
			// Unlike the other methods, this returns the database's own task, so its completion
			// and errors reach the caller.
			return database.MarkTourAsOffline(tourId);
		}

		#endregion ITourBadgesRepository
	}
}
