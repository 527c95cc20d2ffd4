/*
 * Fetches the estates list from the server API and deserializes the JSON into estate entities.
 */
using System;
using Domain.Contracts;
using UniRx.Async;
using UnityEngine;
using Zenject;
using Logger = Utils.Logger;
using Newtonsoft.Json;


namespace App.Gateways.EstatesRepositories
{
	public class RemoteEstatesRepository 
		: IRemoteEstatesRepository
		, IEstatesRepository
	{
		[Inject] private Server.Api api;

		public async UniTask<Domain.Entities.Estate[]> Get()
		{
			var rawEstates = string.Empty;
			try
			{
				rawEstates = await api.EstatesDotGetListAsync();
				return JsonConvert.DeserializeObject<Domain.Entities.Estate[]>(rawEstates);
			}
			catch (Exception e)
			{
				// The raw text stays empty if the request itself failed, so a non-empty dump
				// points to a parsing problem.
				throw new Exception($"Не удалось получить remote эстейты :\n{rawEstates} \n{e}");
			}
		}
	}
}
