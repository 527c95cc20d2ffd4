/*
 * Signs the current user out by returning the legacy auth service's Deathentication task directly,
 * so the caller awaits it.
 */
using System;
using UniRx.Async;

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
