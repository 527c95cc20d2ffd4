/*
 * Talks to the tours HTTP server and keeps the login token and email in memory, and also in
 * PlayerPrefs when asked to remember them. The constructor builds a shared query string and tries
 * to restore a stored token. Authentication sets the token that the estate and tour calls then
 * append as auth_token, while the portfolio and app-version calls send none. Each JSON call first
 * checks reachability, then returns the raw response string for the caller to parse. Preview
 * textures bypass the HttpClient and load through UnityWebRequest from the app domain.
 */
using Domain.Contracts;
using Domain.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

// ReSharper disable UseAwaitUsing
// ReSharper disable StringLiteralTypo
namespace App.Gateways.Server
{
	/// <inheritdoc />
	/// <summary>
	/// Апи Туров D2
	/// </summary>
	public class Api : IAuthService, IRemotePreviewImageRepository
	{
		/// <summary>
		/// Method URLs are relative, such as "tours.getMeta?...", and resolve against BaseAddress
		/// by standard Uri rules, so a last path segment without a trailing slash would be
		/// replaced.
		/// </summary>
		private readonly HttpClient httpClient;
		private readonly string defaultQuery;
		private string appDomain;
		private string email;
		/// <summary>
		/// An empty token means not authorized for HasAuth; requests still send it, giving
		/// "auth_token=" with no value.
		/// </summary>
		private string token = string.Empty;

		public Api(string appDomain, string apiDomain, string clientType, string clientVersion, string apiVersion, string lang)
		{
			// Example: clientType "android", clientVersion "1.2", apiVersion "3" and lang "ru"
			// give "client=android&client_version=1.2&v=3&lang=ru"; values are inserted without
			// URL encoding.
			defaultQuery = $"client={clientType}&client_version={clientVersion}&v={apiVersion}&lang={lang}";
			httpClient = new HttpClient { BaseAddress = new Uri(apiDomain) };

			this.appDomain = appDomain;

			try
			{
				RestoreToken();
			}
			catch (Exception e)
			{
				Debug.Log($"Не удалось восстановить токен : {e}");
				// Clearing the stored keys here leaves both token and email empty whenever
				// restoring fails.
				ForgetToken();
			}
		}

		/// <summary>
		/// Авторизоваться на сервере.
		/// Возможно выбросит исключения :
		///  - timeout
		///  - server code != 200
		///  - зашифрованная ошибка
		/// </summary>
		/// <param name="email">Почта</param>
		/// <param name="password">Пароль</param>
		/// <param name="remember">Запомнить токен</param>
		/// <returns>Авторизованный пользователь</returns>
		public async UniTask<User> Authentication(string email, string password, bool remember)
		{
			ThrowIfInternetIsNotReachable();

			var content = new FormUrlEncodedContent(new[]
			{
                new KeyValuePair<string, string>("email", email),
				new KeyValuePair<string, string>("password", password)
			});
			// Credentials go in a form-encoded body; only the shared query is in the URL.
			var response = await httpClient.PostAsync($"users.authorize?{defaultQuery}", content);

			if (response.IsSuccessStatusCode == false)
			{
				// A non-success status throws before the body is read, so any error details the
				// server sent are not available here.
				throw new Exception("Ответ не 200");
			}

			var responseString = await response.Content.ReadAsStringAsync();
			var d2LoginResponse = JsonConvert.DeserializeObject<UsersDotAuthorizeResponse>(responseString);

			// A success status can still carry errors in the body; they become a
			// VelvovexErrorException.
			if (d2LoginResponse.HasErrors)
			{
				throw new VelvovexErrorException(d2LoginResponse.errors);
			}

			if (remember)
			{
				RememberCredentials(d2LoginResponse.Token, email);
			}
			else
			{
				// Without remember, any previously stored token and email are deleted first, so
				// the new login lives only in this instance and the next construction starts
				// unauthorized.
				ForgetToken();
				token = d2LoginResponse.Token;
				this.email = email;
			}

			// The returned User carries only the server's user id.
			return new User
			{
				Id = d2LoginResponse.Id,
			};
		}

		public async UniTask Deathentication()
		{
			// Logging out is local only: no request is sent, and both the in-memory and
			// PlayerPrefs copies are cleared.
			ForgetToken();
		}

		public bool HasAuth => string.IsNullOrEmpty(token) == false;

		public string Credentials => email;

		private void RememberCredentials(string token, string email)
		{
			this.token = token;
			this.email = email;

			PlayerPrefs.SetString(playerPrefsTokenKey, token);
			PlayerPrefs.SetString(playerPrefsEmailKey, email);
			// Save writes the preferences to disk now rather than at application quit.
			PlayerPrefs.Save();
		}

		private void ForgetToken()
		{
			PlayerPrefs.DeleteKey(playerPrefsTokenKey);
			PlayerPrefs.DeleteKey(playerPrefsEmailKey);
			PlayerPrefs.Save();
			this.token = string.Empty;
			this.email = string.Empty;
		}

		private void RestoreToken()
		{
			// Both failures throw so that the constructor's catch can clear state; a missing email
			// key just yields an empty string from GetString.
			if (PlayerPrefs.HasKey(playerPrefsTokenKey) == false)
			{
				throw new Exception("RestoreToken :: Нет токена");
			}

			var token = PlayerPrefs.GetString(playerPrefsTokenKey);
			if (string.IsNullOrEmpty(token))
			{
				Debug.LogError($"RestoreToken :: В хранилище NullOrEmpty token");
				throw new Exception("RestoreToken :: В хранилище NullOrEmpty token");
			}

			this.token = token;
            this.email = PlayerPrefs.GetString(playerPrefsEmailKey);
		}

		/// <summary>
		/// Reports only whether the device has a network route, not whether the server answers.
		/// </summary>
		public bool HasInternetReachibility => Application.internetReachability != NetworkReachability.NotReachable;

		/// <summary>
		/// Если камень недоступен -- выбрасывает исключение
		/// </summary>
		private void ThrowIfInternetIsNotReachable()
		{
			if (HasInternetReachibility == false)
				throw new NoInternetConnectionException();
		}

		/// <summary>
		/// Получить список объектов с бейджами туров
		/// </summary>
		/// <returns>Json</returns>
		public async Task<string> EstatesDotGetListAsync()
		{
			ThrowIfInternetIsNotReachable();

			// estates.getList?{QUERY}&auth_token=${security_token}
			const string request = "estates.getList";
			var url = $"{request}?{defaultQuery}&auth_token={token}";

			// GetStringAsync throws HttpRequestException on a non-success status, so these methods
			// return only bodies of successful responses.
			var json = await httpClient.GetStringAsync(url);
			return json;
		}

		/// <summary>
		/// Получить список бейджей тура
		/// </summary>
		/// <param name="estateId">Id объекта</param>
		/// <returns>Json</returns>
		public async Task<string> ToursDotGetListAsync(int estateId)
		{
			ThrowIfInternetIsNotReachable();

			// tours.getList?{QUERY}&estate_id=${estate_id}&auth_token=${security_token}
			var url = $"tours.getList?{defaultQuery}&estate_id={estateId}&auth_token={token}";
			var json = await httpClient.GetStringAsync(url);

			return json;
		}

		/// <summary>
		/// Получить мета-данные тура
		/// </summary>
		/// <param name="tourId">Id тура</param>
		/// <returns>Json</returns>
		public async Task<string> ToursDotGetMetaAsync(int tourId)
		{
			ThrowIfInternetIsNotReachable();

			// tours.getMeta?{QUERY}&id=${tour_id}&auth_token=${security_token}
			var url = $"tours.getMeta?{defaultQuery}&id={tourId}&auth_token={token}";
			var json = await httpClient.GetStringAsync(url);

			return json;
		}

		/// <summary>
		/// Получить ссылки на файлы контента тура
		/// </summary>
		/// <param name="tourId"></param>
		/// <param name="resolution">Разрешение</param>
		/// <returns>Json</returns>
		public async Task<string> ToursDotGetFilesAsync(int tourId, int resolution)
		{
			ThrowIfInternetIsNotReachable();

			// tours.getFiles?{QUERY}&id=${tour_id}&resolution=${resolution_code}&auth_token=${security_token}
			var url = $"tours.getFiles?{defaultQuery}&id={tourId}&resolution={resolution}&auth_token={token}";
			var json = await httpClient.GetStringAsync(url);

			return json;
		}

		/// <summary>
		/// Получить список объектов портфолио
		/// </summary>
		/// <returns>Json</returns>
		public async Task<string> PortfolioDotGetEstates()
		{
			ThrowIfInternetIsNotReachable();

			// portfolio.getEstates?{QUERY}
			const string request = "portfolio.getEstates";
			// Portfolio requests carry no auth_token, so they work before any login.
			var url = $"{request}?{defaultQuery}";
			var json = await httpClient.GetStringAsync(url);

			return json;
		}

		/// <summary>
		/// Получить список бейджей тура
		/// </summary>
		/// <param name="estateId">Id объекта</param>
		/// <returns>Json</returns>
		public async Task<string> PortfolioDotGetTours(int estateId)
		{
			ThrowIfInternetIsNotReachable();

			// portfolio.getTours?{QUERY}&estate_id=${estate_id}
			const string request = "portfolio.getTours";
			var url = $"{request}?{defaultQuery}&estate_id={estateId}";
			var json = await httpClient.GetStringAsync(url);

			return json;
		}

		public async Task<string> MiscDotAppVersion()
		{
			ThrowIfInternetIsNotReachable();

			// misc.appVersion?{QUERY}
			const string request = "misc.appVersion";
			var url = $"{request}?{defaultQuery}";
			var json = await httpClient.GetStringAsync(url);

			return json;
		}

		public async UniTask<Texture2D> GetTexture(string previewName)
		{
			// This is plain concatenation, so the separator between appDomain and previewName has
			// to come from one of them.
			string url = appDomain + previewName;
			// Passing nonReadable false keeps the texture's pixels readable on the CPU. The using
			// declaration disposes the request when the method returns, after the texture has been
			// taken from it. This path has no reachability check.
			using var webRequest = UnityWebRequestTexture.GetTexture(url, false);
			var response = await webRequest.SendWebRequest();

			return DownloadHandlerTexture.GetContent(response);
		}

		public UniTask<Texture2D> Get(string previewName)
		{
			// Entry point for IRemotePreviewImageRepository; it only forwards to GetTexture.
			return GetTexture(previewName);
		}

		#region Консты

		/// <summary>
		/// These keys are shared by RememberCredentials, ForgetToken and RestoreToken, so renaming
		/// one orphans values already stored under the old key.
		/// </summary>
		private const string playerPrefsTokenKey = "token";
		private const string playerPrefsEmailKey = "email";

		#endregion Консты
	}
}
