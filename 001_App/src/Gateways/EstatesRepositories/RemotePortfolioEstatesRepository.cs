/*
 * Fetches the portfolio estates from the server API and parses the JSON response into estate
 * entities.
 */
using System;
using App.Gateways.Server;
using Domain;
using Domain.Contracts;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Zenject;
using Logger = Utils.Logger;
using Newtonsoft.Json;



namespace App.Gateways.EstatesRepositories
{
	public class RemotePortfolioEstatesRepository : IRemoteEstatesRepository
																							  , IEstatesRepository
	{
		[Inject] Server.Api api;

		public async UniTask<Domain.Entities.Estate[]> Get()
		{
      string rawEstates = string.Empty;
      try
      {
        rawEstates = await api.PortfolioDotGetEstates();
        return JsonConvert.DeserializeObject<Domain.Entities.Estate[]>(rawEstates);
      }
      catch (Exception e)
      {
        // Any failure is rethrown as a new exception carrying the raw response, which is empty if
        // the request failed, plus the original error.
        throw new Exception($"Не удалось получить remote demo эстейты :\n{rawEstates} \n{e}");
      }
		}
	}
}
