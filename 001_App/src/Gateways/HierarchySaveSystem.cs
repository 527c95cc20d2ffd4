/*
 * Stores int arrays as JSON strings in PlayerPrefs, and uses them to persist the portfolio and
 * user estate-id responses. Which keys are present encodes which response case was saved. Each
 * save method writes the keys for the given case and deletes the keys of the other cases. The read
 * methods then check keys in a fixed order to rebuild the response: portfolio_estates, then
 * portfolio_estates_cached, then a never-updated default for portfolios; user_estates, then
 * user_estates_unsynced, which holds a problem name plus optional ids, for users.
 */
using Domain.Contracts;
using Domain.Entities;
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace App.Gateways
{
	internal class HierarchySaveSystem : IHierarchySaveSystem
	{
		/// <summary>
		/// Used only for log text. For example, [3,7] folds as "" to "|3" to "|3|7", and an empty
		/// array gives an empty string.
		/// </summary>
		private string AsString(int[] array)
		{
			return array.Aggregate(string.Empty, (a, b) => $"{a}|{b}");
		}

		public void Write(string key, int[] value)
		{
			Debug.Log($"Write({key},{AsString(value)})");
			PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
		}

		public void Delete(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		/// <summary>
		/// A missing key returns an empty array, not null. A present key is parsed back from JSON.
		/// </summary>
		public int[] Read(string key)
		{
			if (PlayerPrefs.HasKey(key))
			{
				var value = PlayerPrefs.GetString(key);
				Debug.Log($"Read({key}) => {value}");
				return JsonConvert.DeserializeObject<int[]>(value);
			}
			Debug.Log($"Read({key}) => None");
			return Array.Empty<int>();
		}

		/// <summary>
		/// The synced key wins over the cached one. Cached ids always come back with a
		/// BadConnection problem, because the problem itself is not stored.
		/// </summary>
		public PortfolioEstateIdsResponse ReadPortfolioEstateIdsResponse()
		{
			if (PlayerPrefs.HasKey("portfolio_estates"))
			{
				return new PortfolioEstateIdsResponse.Synced(Read("portfolio_estates"));
			}

			if (PlayerPrefs.HasKey("portfolio_estates_cached"))
			{
				var ids = Read("portfolio_estates_cached");
				return new PortfolioEstateIdsResponse.Unsynced(new ObservePortfolioEstatesProblem.BadConnection(), ids);
			}

			return new PortfolioEstateIdsResponse.NeverEverUpdated();
		}

		/// <summary>
		/// Unsynced with null cached ids deletes all three keys it checks, so a later read returns
		/// NeverEverUpdated.
		/// </summary>
		public void SavePortfolioEstateIdsResponse(PortfolioEstateIdsResponse response)
		{
			switch (response)
			{
				case PortfolioEstateIdsResponse.Synced synced:
					Write("portfolio_estates", synced.EstateIds);
					PlayerPrefs.DeleteKey("portfolio_estates_cached");
					PlayerPrefs.DeleteKey("portfolio_estates_never");
					break;
				case PortfolioEstateIdsResponse.Unsynced unsynced:
					PlayerPrefs.DeleteKey("portfolio_estates");
					PlayerPrefs.DeleteKey("portfolio_estates_never");
					if (unsynced.CachedEstateIds != null)
					{
						Write("portfolio_estates_cached", unsynced.CachedEstateIds);
					}
					else
					{
						PlayerPrefs.DeleteKey("portfolio_estates_cached");
					}
					break;
				case PortfolioEstateIdsResponse.NeverEverUpdated _:
					PlayerPrefs.DeleteKey("portfolio_estates");
					PlayerPrefs.DeleteKey("portfolio_estates_cached");
					PlayerPrefs.SetString("portfolio_estates_never", string.Empty);
					break;
			}
		}

		/// <summary>
		/// Only Synced and Unsynced are handled. Any other response type leaves the stored keys
		/// unchanged.
		/// </summary>
		public void SaveUserEstateIdsResponse(UserEstateIdsResponse userEstateIdsResponse)
		{
			switch (userEstateIdsResponse)
			{
				case UserEstateIdsResponse.Synced synced:
					Write("user_estates", synced.EstateIds);
					PlayerPrefs.DeleteKey("user_estates_unsynced");
					PlayerPrefs.DeleteKey("user_estates_unsynced_ids");
					break;
				case UserEstateIdsResponse.Unsynced unsynced:
					PlayerPrefs.DeleteKey("user_estates");
					// The problem is stored by name. Unknown problem types are saved as
					// "Internal", and no message or other problem data is kept.
					switch (unsynced.Problem)
					{
						case ObserveUserEstatesProblem.BadAuthData _:
							PlayerPrefs.SetString("user_estates_unsynced", "BadAuthData");
							break;
						case ObserveUserEstatesProblem.BadConnection _:
							PlayerPrefs.SetString("user_estates_unsynced", "BadConnection");
							break;
						case ObserveUserEstatesProblem.Internal _:
							PlayerPrefs.SetString("user_estates_unsynced", "Internal");
							break;
						case ObserveUserEstatesProblem.NoAuthData _:
							PlayerPrefs.SetString("user_estates_unsynced", "NoAuthData");
							break;
						case ObserveUserEstatesProblem.UserBanned _:
							PlayerPrefs.SetString("user_estates_unsynced", "UserBanned");
							break;
						default:
							PlayerPrefs.SetString("user_estates_unsynced", "Internal");
							break;
					}
					// Ids go under their own key so an unsynced response can be saved without
					// them.
					if (unsynced.CachedEstateIds != null)
					{
						Write("user_estates_unsynced_ids", unsynced.CachedEstateIds);
					}
					else
					{
						PlayerPrefs.DeleteKey("user_estates_unsynced_ids");
					}
					break;
			}
		}

		/// <summary>
		/// Key order mirrors the save method. A synced list takes priority over any unsynced
		/// marker.
		/// </summary>
		public UserEstateIdsResponse ReadUserEstateIdsResponse()
		{
			if (PlayerPrefs.HasKey("user_estates"))
			{
				return new UserEstateIdsResponse.Synced(Read("user_estates"));
			}

			if (PlayerPrefs.HasKey("user_estates_unsynced"))
			{
				// Stays null when no ids key exists, unlike Read, which returns an empty array.
				int[] ids = null;
				if (PlayerPrefs.HasKey("user_estates_unsynced_ids"))
				{
					ids = Read("user_estates_unsynced_ids");
				}

				switch (PlayerPrefs.GetString("user_estates_unsynced"))
				{
					// BadAuthData, NoAuthData and UserBanned come back without cached ids, even if
					// ids were saved. BadAuthData also loses its original message.
					case "BadAuthData":
						return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.BadAuthData(string.Empty));
					case "BadConnection":
						return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.BadConnection(), ids);
					case "NoAuthData":
						return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.NoAuthData());
					case "UserBanned":
						return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.UserBanned());
					// "Internal" and any unrecognised name fall here, with a fixed message and the
					// cached ids.
					default:
						return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.Internal("HierarchySaveSystem.Read<UserEstateIdsResponse>"), ids);
				}
			}

			// Nothing stored for users is read as NoAuthData with no ids.
			return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.NoAuthData(), null);
		}
	}
}
