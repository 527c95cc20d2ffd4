/*
 * Immutable value naming the tour to launch and whether to launch it online.
 */
namespace Domain.Dto
{
	public struct LaunchTourRequest
	{
		public int TourId { get;  } // inmutable

		public bool OnlineMode { get; } // inmutable

		public LaunchTourRequest(int tourId, bool onlineMode)
		{
			TourId = tourId;
			OnlineMode = onlineMode;
		}
	}
}
