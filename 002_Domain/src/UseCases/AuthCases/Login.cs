using System;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.AuthCases
{
    public class Login
    {
        private readonly IAuthService authService;
        private readonly RefreshDataRenameMePlease refreshDataRenameMePlease;
        private IDisposable pendingRefresh;

        public Login(IAuthService authService, RefreshDataRenameMePlease refreshDataRenameMePlease)
        {
            this.authService = authService;
            this.refreshDataRenameMePlease = refreshDataRenameMePlease;
        }

        /// <summary>
        /// The refresh runs once, on the first credentials value that is present. A sign-in that
        /// never yields credentials never triggers it, and a new sign-in replaces its wait.
        /// </summary>
        public void Execute(string login, string password, bool remember)
        {
            authService.Login(login, password, remember);

            pendingRefresh?.Dispose();
            pendingRefresh = authService.Credentials
                .Where(x => x.HasValue)
                .Take(1)
                .Subscribe(credentials =>
                {
                    refreshDataRenameMePlease.Execute();
                });
        }

        /// <summary>
        /// Refreshes at once, without waiting for credentials.
        /// </summary>
        public void HackLogin()
        {
            authService.HackLogin();

            refreshDataRenameMePlease.Execute();
        }
    }
}
