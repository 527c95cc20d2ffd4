/*
 * Tour screen messages, written as nested subclasses of one intent type. Every variant except
 * Close and ShowTours carries a single tour id. ShowTours carries the estate's id and title plus a
 * ShowPortfolioEstates flag. Its two constructors fill the same three fields, either from separate
 * values or from an Estate.
 */
using Domain.Entities;
using UiKit.Base;

namespace App.Intent
{
	public class TourIntent : IIntent
	{
		public class ShowTours : TourIntent
		{
			public readonly int EstateId;
			public readonly string EstateTitle;
			public readonly bool ShowPortfolioEstates;

			public ShowTours(
				int estateId,
				string estateTitle,
				bool showPortfolioEstates)
			{
				EstateId = estateId;
				EstateTitle = estateTitle;
				ShowPortfolioEstates = showPortfolioEstates;
			}

			/// <summary>
			/// Copies Id and Title from the estate at construction, so later changes to that estate
			/// are not reflected.
			/// </summary>
			public ShowTours(
				Estate estate,
				bool showPortfolioEstates)
			{
				EstateId = estate.Id;
				EstateTitle = estate.Title;
				ShowPortfolioEstates = showPortfolioEstates;
			}
		}

		public class Close : TourIntent
		{
		}

		public class Download : TourIntent
		{
			public readonly int TourId;

			public Download(int tourId)
			{
				TourId = tourId;
			}
		}

		public class Delete : TourIntent
		{
			public readonly int TourId;

			public Delete(int tourId)
			{
				TourId = tourId;
			}
		}

		public class CancelAndDelete : TourIntent
		{
			public readonly int TourId;

			public CancelAndDelete(int tourId)
			{
				TourId = tourId;
			}
		}

		public class Pause : TourIntent
		{
			public readonly int TourId;

			public Pause(int tourId)
			{
				TourId = tourId;
			}
		}

		public class Update : TourIntent
		{
			public readonly int TourId;

			public Update(int tourId)
			{
				TourId = tourId;
			}
		}
	}
}
