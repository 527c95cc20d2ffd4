using System;
using System.Collections.Generic;
using System.Net.Http;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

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
