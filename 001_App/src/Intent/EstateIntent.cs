/*
 * Estate screen messages as field-less nested subclasses. The concrete type alone tells the
 * handler what to do.
 */
using UiKit.Base;

namespace App.Intent
{
	public class EstateIntent : IIntent
	{
		public class ToPortfolioEstates : EstateIntent
		{
		}

		public class ToUserEstates : EstateIntent
		{
		}

		public class RefreshPortfolioEstates : EstateIntent
		{
		}

		public class RefreshUserEstates : EstateIntent
		{
		}

		public class Logout : EstateIntent
		{
		}
	}
}
