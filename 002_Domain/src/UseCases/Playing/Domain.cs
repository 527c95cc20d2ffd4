using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.Http;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

#region Domain/UseCases/Playing/StopTourUseCase.cs
namespace Domain.UseCases.Playing
{
	[System.Obsolete("LMA 7828")]
	public class StopTourUseCase
	{
		private readonly Contracts.Legacy.ITourStateObservableRepository playingState;
		private readonly Contracts.Legacy.ITourLauncherService launcher;
		private readonly Contracts.Legacy.ICurrentMetaRepository currentMetaRepository;


		public StopTourUseCase(Contracts.Legacy.ITourStateObservableRepository playingState, Contracts.Legacy.ITourLauncherService launcher, Contracts.Legacy.ICurrentMetaRepository currentMetaRepository)
		{
			this.playingState = playingState;
			this.launcher = launcher;
			this.currentMetaRepository = currentMetaRepository;
		}

		/// <summary>
		/// As an async void method, an exception from launcher.Stop cannot be awaited by the
		/// caller, and the status then stays Stoping.
		/// </summary>
		public async void Execute()
		{
			// The Stoping status is set before awaiting the launcher, so observers can tell a stop
			// is in progress; meta is cleared only after the launcher has stopped.
			playingState.Set(Entities.TourPlayingStatus.Stoping);
			await launcher.Stop();
			currentMetaRepository.Set(null);
			playingState.Set(Entities.TourPlayingStatus.NotPlaying);
		}
	}
}

#endregion

#region Domain/UseCases/Authorization/LoginUseCase.cs
namespace Domain.UseCases.Authorization
{
	[Obsolete("Use IAuthService.Login instead")]
	public class LoginUseCase
	{
		public struct LoginRequest
		{
			public string Email { get; }
			public string Password { get; }
			public bool Remember { get; }

			public LoginRequest(string email, string password, bool remember = true)
			{
				Email = email;
				Password = password;
				Remember = remember;
			}
		}

		private readonly Contracts.Legacy.IAuthService authService;

		public LoginUseCase(Contracts.Legacy.IAuthService authService)
		{
			this.authService = authService;
		}


		public async UniTask ExecuteAsync(LoginRequest request, System.Threading.CancellationToken cancellationToken = default)
		{
			if (authService.HasAuth)
			{
				// A second login while a token is held is refused; log out first.
				throw new System.Exception("Какой-то пользователь уже в системе");
			}

			await authService.Authentication(request.Email, request.Password, request.Remember);
		}
	}
}

#endregion

#region Domain/UseCases/Authorization/LogoutUseCase.cs
namespace Domain.UseCases.Authorization
{
	[Obsolete("Use IAuthService instead")]
	public class LogoutUseCase
	{
		private readonly Contracts.Legacy.IAuthService authService;

		public LogoutUseCase(Contracts.Legacy.IAuthService authService)
		{
			this.authService = authService;
		}

		public UniTask ExecuteAsync(System.Threading.CancellationToken cancellationToken = default)
		{
			return authService.Deathentication();
		}
	}
}

#endregion

#region Domain/UseCases/Api/Api.cs
namespace Domain.UseCases.Api
{
	public class Api : Contracts.Legacy.IAuthService
	{
		#region fields

		/// <summary>
		/// Параметры запроса, которые включают информацию о клиенте
		/// </summary>
		private readonly string defaultQuery;

		private string appDomain;
		private string apiDomain;

		private const string playerPrefsTokenKey = "token";
		private const string playerPrefsEmailKey = "email";

		public string Token => token;
		private string token = string.Empty;

		/// <summary>
		/// Почта текущего пользователя
		/// </summary>
		private string email;

		/// <summary>
		/// Десериализация поля user ответа от сервера при авторизации
		/// </summary>
		private readonly Contracts.Legacy.IJsonDeserializer<App.Gateways.Server.UsersDotAuthorizeResponse> authResponseDeserializer;

		#endregion

		#region construct

		public Api(string appDomain, string apiDomain, string clientType, string clientVersion, string apiVersion, string lang, Contracts.Legacy.IJsonDeserializer<App.Gateways.Server.UsersDotAuthorizeResponse> authResponseDeserializer)
		{
			// Every request appends this query, e.g. "client=a&client_version=1&v=2&lang=ru".
			defaultQuery = "client=" + clientType + "&client_version=" + clientVersion + "&v=" + apiVersion + "&lang=" + lang;

			this.appDomain = appDomain;
			this.apiDomain = apiDomain;
			
			this.authResponseDeserializer = authResponseDeserializer;
			
			// Any failure while restoring also wipes the stored token and email, so a half-stored
			// login never survives into HasAuth.
			try { RestoreToken(); } catch (Exception e) // забыть токен, если его не получилось восстановить
			{
				Debug.Log(string.Format("Не удалось восстановить токен : {0}", e));
				ForgetToken();
			}
		}
		#endregion

		//===============================================================================================
		//=============================== Самописные API функции ========================================
		//===============================================================================================
		#region actual api functions 

		public async UniRx.Async.UniTask<Domain.Entities.User> Authentication(string email, string password, bool remember)
		{
			FormUrlEncodedContent formData = new FormUrlEncodedContent(new[]
			{
				new KeyValuePair<string, string>(playerPrefsEmailKey, email),
				new KeyValuePair<string, string>("password", password),
			});

			var httpClient = new HttpClient();
			HttpResponseMessage response = null;

			try
			{
				httpClient.BaseAddress = new Uri(apiDomain, UriKind.Absolute);
				response = await httpClient.PostAsync($"users.authorize?{defaultQuery}", formData);
			}
			catch (HttpRequestException exc)
			{
				throw new Entities.NetworkException(exc);
			}
			finally
			{
				// The client is disposed right after the request, before the body is read below.
				httpClient.Dispose();
			}

			// A non-success status is thrown before deserializing, so the deserializer only gets
			// bodies of successful answers.
			if (!response.IsSuccessStatusCode)
			{
				// Такого не бывает, чтобы сервер вернул не 200 :(
				throw new Exception("Ответ не 200");
			}

			var json = await response.Content.ReadAsStringAsync();

			var res = authResponseDeserializer.Deserialize(json);

			// The server reports errors inside a successful answer, so the body is checked for
			// them here.
			if (res.HasErrors)
			{
				throw new Server.VelvovexErrorException(res.errors);
			}

			// With remember off, stored credentials are deleted and the token is kept only in
			// memory for this run.
			if (remember)
				RememberCredentials(res.Token, email);
			else
			{
				// ForgetToken runs before the new token is set, because it also clears the
				// in-memory token and email.
				ForgetToken();
				token = res.Token;
				this.email = email;
			}

			return new Entities.User() { Id = res.Id };
		}


		/// <summary>
		/// Logging out is local only: stored and in-memory credentials are cleared and no request
		/// is sent.
		/// </summary>
		public async UniRx.Async.UniTask Deathentication() => ForgetToken();
		#endregion

		//===============================================================================================
		//========================= Вспомогательные функции =============================================
		//===============================================================================================
		#region helper functions

		public bool HasAuth => !string.IsNullOrEmpty(token);

		public string Credentials => email;

		private void RememberCredentials(string token, string email)
		{
			this.token = token;
			this.email = email;
			PlayerPrefs.SetString(playerPrefsTokenKey, token);
			PlayerPrefs.SetString(playerPrefsEmailKey, email);
			PlayerPrefs.Save();
		}

		private void ForgetToken()
		{
			PlayerPrefs.DeleteKey(playerPrefsTokenKey);
			PlayerPrefs.DeleteKey(playerPrefsEmailKey);
			PlayerPrefs.Save();
			token = string.Empty;
			email = string.Empty;
		}

		private void RestoreToken()
		{
			// A missing key is reported with an exception so the constructor's catch clears stored
			// values in the same way as a bad token.
			if (!PlayerPrefs.HasKey(playerPrefsTokenKey))
				throw new Exception("RestoreToken :: Нет токена");

			var _token = PlayerPrefs.GetString(playerPrefsTokenKey);

			if (string.IsNullOrEmpty(_token))
			{
				Debug.LogError("RestoreToken :: В хранилище NullOrEmpty token");
				throw new Exception("RestoreToken :: В хранилище NullOrEmpty token");
			}

			this.token = _token;
			email = PlayerPrefs.GetString(playerPrefsEmailKey);
		}

		private async UniTask<string> GetStringAsync(string uri)
		{
			using var response = await UnityWebRequest.Get(apiDomain + uri).SendWebRequest();
			UnityWebRequestExtensions.ThrowIfError(response);
			return response.downloadHandler.text;
		}

		#endregion

		//===============================================================================================
		//============================== Viser API ======================================================
		//===============================================================================================

		#region ViserApi

		/// <summary>
		/// Возвращает список объектов
		/// </summary>
		/// <param name="authToken">уникальная строка пользователя, Все запросы с этим уникальным ключом отвечают за соответствующего пользователя.</param>
		public UniTask<string> EstatesDotGetListAsync(string authToken)
		{
			// Unlike the other calls, this one takes the token as an argument and refuses an empty
			// one.
			if (string.IsNullOrEmpty(authToken)) throw new ArgumentException("authToken is required");

			return GetStringAsync($"estates.getList?{defaultQuery}&auth_token={authToken}");
		}

		/// <summary>
		/// Функция возвращает список всех открытых туров по условиям: id принадлежит указанному объекту недвижимости.
		/// Указанный пользователь является владельцем указанного объекта недвижимости или его партнером.
		/// </summary>
		/// <param name="estateId">Уникальный идентификатор объекта недвижимости</param>
		public UniTask<string> ToursDotGetListAsync(int estateId) => GetStringAsync($"tours.getList?{defaultQuery}&estate_id={estateId}&auth_token={token}");

		/// <summary>
		/// Возвращает содержимое файла tour.xml по идентификатору тура. 
		/// </summary>
		/// <param name="tourId">Уникальный идентификатор тура</param>
		public UniTask<string> ToursDotGetMetaAsync(int tourId) => GetStringAsync($"tours.getMeta?{defaultQuery}&id={tourId}&auth_token={token}");

		/// <summary>
		/// Возвращает список файлов тура необходимых для его корректной обработки Unity3D. 
		/// </summary>
		/// <remarks>
		/// Файлы будут отличаться в зависимости от того, какое было указано разрешение.
		/// </remarks>
		/// <param name="tourId">Уникальный идентификатор тура</param>
		/// <param name="resolution">Список поддерживаемых значений: 0 - мобильный, 1 - mdpi, 2 - hdpi, 3 - xhdpi. Стоит использовать значение 0</param>
		/// <param name="authToken">Не обязательный. Уникальная строка пользователя, которую можно получить при авторизации. Передаётся для даунлоад менеджера</param>
		public UniTask<string> ToursDotGetFilesAsync(int tourId, int resolution, string authToken = null) => GetStringAsync($"tours.getFiles?{defaultQuery}&id={tourId}&resolution={resolution}{(authToken == null ? "" : $"&auth_token={authToken}")}");

		/// <summary>
		/// Статистика по объектам
		/// </summary>
		public UniTask<string> PortfolioDotGetEstates() => GetStringAsync($"portfolio.getEstates?{defaultQuery}");

		/// <summary>
		/// Статистика по турам
		/// </summary>
		/// <param name="estateId">Уникальный идентификатор объекта недвижимости</param>
		public UniTask<string> PortfolioDotGetTours(int estateId) => GetStringAsync($"portfolio.getTours?{defaultQuery}&estate_id={estateId}");

		/// <summary>
		/// Получение актуальной версии приложения
		/// </summary>
		public UniTask<string> MiscDotAppVersion() => GetStringAsync($"misc.appVersion?{defaultQuery}");
		#endregion
	}
}

#endregion

#region Api/Server/VelvovexErrorDeserializer.cs
namespace Domain.UseCases.Api.Server
{
	public static class VelvovexErrorDeserializer
	{
		private struct VelvovexErrorsModel
		{
			public App.Gateways.Server.VelvovexError[] errors;
		}


		public static IEnumerable<App.Gateways.Server.VelvovexError> Deserialize(string json)
		{
			try
			{
				// When the JSON has no errors field, the result is null rather than an exception.
				return Newtonsoft.Json.JsonConvert.DeserializeObject<VelvovexErrorsModel>(json).errors;
			}
			catch (Newtonsoft.Json.JsonSerializationException)
			{
				// A body that does not fit the model gives null, which ThrowIfVelvovexError treats
				// as having no errors.
				return null;
			}
		}


		public static VelvovexErrorException DeserializeAsException(string json)
		{
			var velvovexErrors = Deserialize(json);

			return new VelvovexErrorException(velvovexErrors);
		}

		/// <summary>
		/// Пытается десериализовать json, активирует исключение VelvovexErrorException в случае, если в JSON есть ошибки
		/// </summary>
		public static void ThrowIfVelvovexError(string json)
		{
			var velvovexErrors = Deserialize(json);

			// Null means no errors were found, so the method returns without throwing.
			if (velvovexErrors == null)
				return;

			throw new VelvovexErrorException(velvovexErrors);
		}
	}
}

#endregion

#region Api/Server/VelvovexErrorException.cs
namespace Domain.UseCases.Api.Server
{
	public class VelvovexErrorException : Exception
	{
		public List<App.Gateways.Server.VelvovexError> ErrorsList;

		public VelvovexErrorException(IEnumerable<App.Gateways.Server.VelvovexError> errors)
		{
			// The errors are copied to a list once, so Message and the First members read the same
			// snapshot.
			ErrorsList = errors.ToList();
		}

		/// <summary>
		/// Messages are joined with no separator; Aggregate throws on an empty list.
		/// </summary>
		public override string Message => ErrorsList.Select(error => error.Message).Aggregate(String.Concat);
		/// <summary>
		/// First throws when the list is empty.
		/// </summary>
		public string FirstMessage => ErrorsList.First().Message;

		public ErrorCode FirstCode => (ErrorCode) ErrorsList.First().Code;
	}
}

#endregion

#region UseCases/EstateCases/GetPortfolioEstates.cs
namespace Domain.UseCases.EstateCases
{
	
	public class GetPortfolioEstatesProblem
	{
		public GetPortfolioEstatesProblem(){}

		public class SyncProblem : GetPortfolioEstatesProblem
		{
			public readonly Contracts.ObservePortfolioEstatesProblem Problem;
			public readonly Domain.Entities.Estate[] CachedEstates;

			public SyncProblem(Contracts.ObservePortfolioEstatesProblem problem, Domain.Entities.Estate[] cachedEstates)
			{
				Problem = problem;
				CachedEstates = cachedEstates;
			}
		}
		

		public class NotFound : GetPortfolioEstatesProblem{}

		public class NeverEverUpdated : GetPortfolioEstatesProblem{}
	}

	public class GetPortfolioEstates
	{
		private readonly IObservable<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>> portfolioEstates;

		public GetPortfolioEstates(Contracts.IEstateRepository repo, Contracts.IHierarchyRepository hierarchy)
		{
			// Switch drops the estate lookup of an older id list as soon as a new list arrives, so
			// stale estates are never emitted after newer ids.
			portfolioEstates =
				hierarchy.GetEstateIdsOfPortfolio()
					.Select(response => EstateIdsToEstate(repo, response))
					.Switch();
		}

		public IObservable<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>> Observe() => portfolioEstates;
		
		private static IObservable<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>> EstateIdsToEstate(Contracts.IEstateRepository repo,  Contracts.PortfolioEstateIdsResponse response)
		{
			switch (response)
			{
				case Contracts.PortfolioEstateIdsResponse.Synced synced:
					return 
						repo
							.GetEstates(synced.EstateIds)
							.SelectEither(exception => 
								Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.NotFound()), 
								Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From);
				case Contracts.PortfolioEstateIdsResponse.Unsynced unsynced:
					return 
						repo
							.GetEstates(unsynced.CachedEstateIds)
							.SelectEither(exception => Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.NotFound()),
								estates => Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.SyncProblem(unsynced.Problem, estates)));				
				case Contracts.PortfolioEstateIdsResponse.NeverEverUpdated neverEverUpdated:
					return Observable.Return(Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>.From(new GetPortfolioEstatesProblem.NeverEverUpdated()));
				default:
					// An unknown response kind yields a stream that never emits, so subscribers
					// just keep the last value.
					return Observable.Never<Domain.Entities.Either<GetPortfolioEstatesProblem, Domain.Entities.Estate[]>>();
			}
		}
	}
}

#endregion

#region UseCases/EstateCases/GetUserEstates.cs
namespace Domain.UseCases.EstateCases
{
	public abstract class GetUserEstatesProblem
	{
		protected GetUserEstatesProblem() {}

		public class SyncProblem : GetUserEstatesProblem
		{
			public readonly Contracts.ObserveUserEstatesProblem Problem;
			public readonly Domain.Entities.Estate[] CachedEstates;

			public SyncProblem(Contracts.ObserveUserEstatesProblem problem, Domain.Entities.Estate[] cachedEstates)
			{
				Problem = problem;
				CachedEstates = cachedEstates;
			}
		}

		public class NotFound : GetUserEstatesProblem { }
		public class NoAuth : GetUserEstatesProblem{ }
	}

	public class GetUserEstates
	{
		private readonly IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> userEstates;

		public GetUserEstates(Contracts.IEstateRepository repo, Contracts.IHierarchyRepository hierarchy)
		{
			userEstates =
				hierarchy.GetEstateIdsOfUser()
					.Select(response => EstateIdsToEstates(repo, response))
					.Switch();
		}

		public IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> Observe() => userEstates;		

		private static IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> EstateIdsToEstates(Contracts.IEstateRepository repo, Contracts.UserEstateIdsResponse response)
		{
			switch (response)
			{
				case Contracts.UserEstateIdsResponse.Synced synced:
					return SyncedToEitherEstates(synced, repo);
				case Contracts.UserEstateIdsResponse.Unsynced unsynced:
					return UnsyncedToEitherEstates(unsynced, repo);
				default:
					return Observable.Never<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>>();
			}
		}

		private static IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> SyncedToEitherEstates(Contracts.UserEstateIdsResponse.Synced synced, Contracts.IEstateRepository repo) =>
			repo.GetEstates(synced.EstateIds)
				.SelectEither(
					exception => 
						Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.NotFound()),
					Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From);

		

		private static IObservable<Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>> UnsyncedToEitherEstates(Contracts.UserEstateIdsResponse.Unsynced unsynced, Contracts.IEstateRepository repo)
		{
			switch (unsynced.Problem)
			{
				// Missing auth data and a banned user both map to NoAuth, and no cached estates
				// are shown for them.
				case Contracts.ObserveUserEstatesProblem.NoAuthData _:
				case Contracts.ObserveUserEstatesProblem.UserBanned _:
					return Observable.Return(Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.NoAuth()));
				default:
					// Without cached ids the problem comes with no cached estates.
					if (unsynced.CachedEstateIds == null)
						return Observable.Return(Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.SyncProblem(unsynced.Problem, null)));

					// Cached ids are looked up once with Take(1); the result is reported as a sync
					// problem carrying the cached estates, not as a success.
					return
						repo.GetEstates(unsynced.CachedEstateIds)
							.Take(1)
							.SelectEither(exception => Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.NotFound()),
								estates => Domain.Entities.Either<GetUserEstatesProblem, Domain.Entities.Estate[]>.From(new GetUserEstatesProblem.SyncProblem(unsynced.Problem, estates)));
			}
		}
	}
}

#endregion

#region UseCases/CachingCases/CancelTourDownloading.cs
namespace Domain.UseCases.CachingCases
{
	public class CancelTourDownloading
	{
		private readonly Contracts.IToursRepository tourRepo;

		public CancelTourDownloading(Contracts.IToursRepository tourRepo)
		{
			this.tourRepo = tourRepo;
		}

		public void Execute(int tourId)
		{
			// Only the first answer for the tour is used; a left answer is filtered out, so the
			// call then does nothing.
			tourRepo.GetTour(tourId)
				.Take(1)
				.Where(either => either is Entities.RightEither<Exception, Entities.TourBadge>)
				.Select(x => ((Entities.RightEither<Exception, Entities.TourBadge>) x).Value)
				.Select(StatusTransformation)
				.Subscribe(badge => tourRepo.SetTour(badge));
		}

		private static Entities.TourBadge StatusTransformation(Entities.TourBadge badge)
		{
			switch (badge.PersistenceStatus)
			{
				// A pending order is rolled back to the status it reverts to; a running download
				// becomes Online with the bytes counted so far, e.g. Downloading(40, 100) becomes
				// Online(40, 100).
				case Entities.TourPersistenceStatus.Order order:
					return badge.CopyWithChangedStatus(order.GetRevertedStatus());
				case Entities.TourPersistenceStatus.Downloading downloading:
					return badge.CopyWithChangedStatus(new Entities.TourPersistenceStatus.Online(downloading.DownloadedBytes, downloading.TourSizeInBytes));
			}

			// Any other status is written back unchanged.
			return badge;
		}

	}
}

#endregion

#region UseCases/CachingCases/DeleteTour.cs
namespace Domain.UseCases.CachingCases
{
	public class DeleteTour
	{
		private readonly Contracts.IToursRepository tourRepo;
		private readonly Contracts.Cache.ICacheLinker linker;
		private readonly Contracts.Cache.ICacheDatabase cacheDatabase;
		private readonly Contracts.Cache.ITourCacheRecord rec;//то что получили

		private readonly Subject<bool> deleting;

		public DeleteTour(Contracts.IToursRepository tourRepo, Contracts.Cache.ICacheLinker linker, Contracts.Cache.ICacheDatabase cacheDatabase, Contracts.Cache.ITourCacheRecord rec)
		{
			this.tourRepo = tourRepo;
			this.linker = linker;
			this.cacheDatabase = cacheDatabase;
			this.rec = rec;

			deleting = new Subject<bool>();
		}

		public IObservable<bool> ObserveDeleting => deleting;

		public async UniTask Execute(int tourId)
		{
			deleting.OnNext(true);
			try
			{
				var eitherBadge = await tourRepo.GetTour(tourId).Take(1).ToUniTask();

				// When the repository answers with the left side, nothing is changed and only the
				// deleting flag is toggled.
				if (eitherBadge.TryGetRight(out var badge))
				{
					// The badge is switched to Online(0, 0) before any file is touched, so
					// observers of the tour see it as not stored while its files are still being
					// removed.
					tourRepo.SetTour(badge.CopyWithChangedStatus(new Entities.TourPersistenceStatus.Online(0, 0)));

					var records = linker.GetLinkedRecords(tourId);
					var counter = 0;

					// Linked records are read before UnlinkAll because the links of this tour are
					// gone afterwards and could not be listed.
					linker.UnlinkAll(tourId);

					foreach (var record in records)
					{
						if (linker.LinkCount(record.Id) == 0)
						{
							// A file is deleted only when no link to it is left, so files still
							// shared with another tour stay on the device; the count is read
							// after UnlinkAll, so it no longer includes this tour's own link.
							File.Delete(Path.Combine(Entities.AppPath.Cache, record.Destination));
							cacheDatabase.Remove(record.Id);
							counter++;

							// After every sixth deleted file the method yields to the next Update,
							// so a tour with hundreds of files is removed over several frames
							// instead of blocking one.
							if (counter > 5)
							{
								await UniTask.Yield(PlayerLoopTiming.Update);
								counter = 0;
							}
						}
					}

					// The tour's cache record is removed only after every file step has finished;
					// if a delete throws, the catch below skips this and the record stays.
					rec.Remove(tourId);
				}
			}
			catch (Exception e)
			{
				Debug.Log($"Какая-то хуйня произошла во время удаления {e}");
			}
			finally
			{
				// Subscribers of ObserveDeleting always get false after true, even when the tour
				// is missing or a file operation throws.
				deleting.OnNext(false);
			}
		}
	}
}

#endregion
