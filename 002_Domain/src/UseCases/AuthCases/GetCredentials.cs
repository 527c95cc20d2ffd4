/*
 * Use case handing out the auth service's nullable Credentials observable unchanged, for
 * subscribers to watch.
 */
using Domain.Contracts;
using Domain.Entities;
using System;

namespace Domain.UseCases.AuthCases
{
    public class GetCredentials
    {
        private readonly IAuthService authService;

        public GetCredentials(IAuthService authService) => this.authService = authService;

        public IObservable<Credentials?> Observe() => authService.Credentials;
    }
}
