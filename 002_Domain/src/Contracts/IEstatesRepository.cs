/*
 * Read-only contract that asynchronously returns all estates as an array.
 */
using Domain.Entities;

using UniRx.Async;

namespace Domain.Contracts
{
	public interface IEstatesRepository
	{
		UniTask<Estate[]> Get();
	}
}
