/*
 * Reads and writes estates through the injected database, serving both the local and the generic
 * estates repository contracts.
 */
using Domain.Contracts;
using UniRx.Async;
using UnityEngine;
using Zenject;
using System.Linq;
using App.Gateways.Database;

namespace App.Gateways.EstatesRepositories
{
	public class LocalEstatesRepository 
		: ILocalEstatesRepository
		, IEstatesRepository
	{
		[Inject] private IDatabase database;

		public async UniTask<global::Domain.Entities.Estate[]> Get()
		{
			return database.GetEstates().ToArray();
		}

		public async UniTask Save(global::Domain.Entities.Estate[] estates)
		{
			try
			{
				database.PushEstates(estates);
			}
			catch (System.Exception e)
			{
				// Save failures are only logged, so callers get a completed task whether or not
				// the estates were stored.
				Debug.Log($"Не удалось сохранить эстейты локально : {e}");
			}
		}
	}
}
