/*
 * Signs a user in through the legacy auth service. It refuses when the service already reports
 * HasAuth, and otherwise forwards email, password and the remember flag.
 */
using System;
using UniRx.Async;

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

			/// <summary>
			/// Remember defaults to true when the caller leaves it out.
			/// </summary>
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

			// Any exception from Authentication reaches the caller unchanged.
			await authService.Authentication(request.Email, request.Password, request.Remember);
		}
	}
}
