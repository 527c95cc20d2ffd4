/*
 * Adds saving an array of estates to the estate read contract.
 */
using Domain.Entities;
using UniRx.Async;

namespace Domain.Contracts
{
	public interface ILocalEstatesRepository : IEstatesRepository
	{
		UniTask Save(Estate[] estates);
	}
}
