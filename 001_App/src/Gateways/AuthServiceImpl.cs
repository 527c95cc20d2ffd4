/*
 * Keeps a reactive credentials value in step with the Api object's token and reports login
 * failures on a separate stream. The constructor watches api.Token for changes: a null or empty
 * token sets the value to null, and any other token builds credentials from api.Credentials and
 * the token. Login, Logout and HackLogin also write the same property directly. Readers get it
 * through the lazily created read-only Credentials property.
 */
using App.Interactor;
using Domain.Entities;
using Domain.UseCases.Api;
using System;
using Domain.Contracts;
using UniRx;
using Core.Utils.TourMetaDataDeserializing;

namespace App.Gateways
{
	public class AuthServiceImpl : IAuthService
	{
		private readonly Api api;
		private readonly ReactiveProperty<Credentials?> credentials;
		private readonly Subject<Exception> troubleSubject;

		public IObservable<Exception> ObserveTroubles()
		{
			return troubleSubject;
		}

		#region IAuthService

		public AuthServiceImpl(Api api)
		{
			this.api = api;
			credentials = new ReactiveProperty<Credentials?>();
			troubleSubject = new Subject<Exception>();

			api.ObserveEveryValueChanged(observed => observed.Token)
				.Subscribe(token =>
				{
					if (string.IsNullOrEmpty(token))
					{
						credentials.Value = null;
					}
					else
					{
						credentials.Value = new Credentials(api.Credentials, api.Token);
					}
				});
		}

		/// <summary>
		/// Applies the same token rule as the constructor's subscription right away, instead of
		/// waiting for the next observed token change.
		/// </summary>
		public void HackLogin()
		{
			if (string.IsNullOrEmpty(api.Token))
			{
				credentials.Value = null;
			}
			else
			{
				credentials.Value = new Credentials(api.Credentials, api.Token);
			}
		}

		/// <summary>
		/// async void, so callers cannot await it; any failure from Authentication goes to
		/// troubleSubject instead of the caller. On success the credentials use the passed email,
		/// not api.Credentials.
		/// </summary>
		public async void Login(string email, string password, bool remember)
		{
			try
			{
				await api.Authentication(email, password, remember);
				credentials.Value = new Credentials(email, api.Token);
			}
			catch (Exception e)
			{
				troubleSubject.OnNext(e);
			}
		}

		public async void Logout()
		{
			// Credentials are cleared before the server call, so observers see the logout before
			// Deathentication completes.
			credentials.Value = null;
			await api.Deathentication();
		}

		private ReadOnlyReactiveProperty<Credentials?> readOnlyCredentials;

		/// <summary>
		/// One read-only wrapper over the source, made on the first access.
		/// </summary>
		public ReadOnlyReactiveProperty<Credentials?> Credentials => readOnlyCredentials ??= credentials.ToReadOnlyReactiveProperty();

		#endregion
	}
}
