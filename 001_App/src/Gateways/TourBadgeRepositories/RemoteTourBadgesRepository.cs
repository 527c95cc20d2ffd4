/*
 * Fetches tour badge lists for an estate from the server and tags each badge with that estate. One
 * repository uses the tour list call, which carries the token; the other uses the portfolio call,
 * which sends none. Api exceptions, such as no connection or a failed status, reach the caller
 * unchanged.
 */
using App.Gateways.Server;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Entities;
using Newtonsoft.Json;
using System.Linq;
using UniRx.Async;
using Zenject;

namespace App.Gateways.TourBadgeRepositories
{
	/// <summary>
	/// Репозиторий удалённых превью
	/// </summary>
	public class RemoteTourBadgesRepository : IRemoteTourBadgesRepository, ITourBadgesRepository
	{
		[Inject]
		private Api api;       

        /// <summary>
        /// Получить превью тура
        /// </summary>
        /// <param name="estateId">Id объекта</param>
        /// <returns>Превью</returns>
        public async UniTask<TourBadge[]> GetForEstate(int estateId)
		{
			var jsonAllTours = await api.ToursDotGetListAsync(estateId);
			var badgesFromServer = JsonConvert.DeserializeObject<TourBadge[]>(jsonAllTours);

            var toursList = badgesFromServer.Select(preview =>
            {
                // Each badge from the server is stamped with the requested estate id. Returning
                // the element keeps that value whether TourBadge is a class or a struct, and
                // ToArray runs the Select at once.
                preview.EstateId = estateId;
                return preview;
            }).ToArray();

			return toursList;
        }
	}

	public class RemotePortfolioTourBadgesRepository : IRemoteTourBadgesRepository, ITourBadgesRepository
	{
		[Inject]
		private Api api;

		/// <summary>
		/// Получить превью тура
		/// </summary>
		/// <param name="estateId">Id объекта</param>
		/// <returns>Превью</returns>
		public async UniTask<TourBadge[]> GetForEstate(int estateId)
		{
			var jsonAllTours = await api.PortfolioDotGetTours(estateId);
			var badgesFromServer = JsonConvert.DeserializeObject<TourBadge[]>(jsonAllTours);

			return badgesFromServer.Select(preview =>
			{
				preview.EstateId = estateId;
				return preview;
			}).ToArray();
		}
	}
}
