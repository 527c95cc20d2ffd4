/*
 * Defines the download manager's messages as nested subclasses of one intent type, so a handler
 * can switch on the concrete type. Variants holding an array act on several tours; variants
 * holding one id act on a single tour. Each keeps its ids in public readonly fields set by its
 * constructor.
 */
using UiKit.Base;

namespace App.Intent
{
	public class DownloadManagerIntent : IIntent
	{
		public class DeleteAll : DownloadManagerIntent
		{
			/// <summary>
			/// The array reference is stored as passed, so later changes to it by the caller are
			/// visible here.
			/// </summary>
			public readonly int[] toursId;

			public DeleteAll(int[] toursId)
			{
				this.toursId = toursId;
			}
		}

		public class Delete : DownloadManagerIntent
		{
			public readonly int tourId;

			public Delete(int tourId)
			{
				this.tourId = tourId;
			}
		}

		public class UpdateAll : DownloadManagerIntent
		{
			public readonly int[] toursId;

			public UpdateAll(int[] toursId)
			{
				this.toursId = toursId;
			}
		}

		public class Update : DownloadManagerIntent
		{
			public readonly int tourId;

			public Update(int tourId)
			{
				this.tourId = tourId;
			}
		}

		public class CancelAndDeleteAll : DownloadManagerIntent
		{
			public readonly int[] toursId;

			public CancelAndDeleteAll(int[] toursId)
			{
				this.toursId = toursId;
			}
		}

		public class CancelAndDelete : DownloadManagerIntent
		{
			public readonly int tourId;

			public CancelAndDelete(int tourId)
			{
				this.tourId = tourId;
			}
		}

		public class Pause : DownloadManagerIntent
		{
			public readonly int tourId;

			public Pause(int tourId)
			{
				this.tourId = tourId;
			}
		}

		public class Resume : DownloadManagerIntent
		{
			public readonly int tourId;

			public Resume(int tourId)
			{
				this.tourId = tourId;
			}
		}
	}
}
