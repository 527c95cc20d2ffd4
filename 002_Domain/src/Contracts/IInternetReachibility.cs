/*
 * Contract exposing one flag for whether the internet is currently reachable.
 */
namespace Domain.Contracts
{
	public interface IInternetReachibility
	{
		bool HasReachibility { get; }
	}
}
