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
