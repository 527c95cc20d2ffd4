/*
 * Login and Logout return void, so state is read from the reactive nullable Credentials property
 * and exceptions from the ObserveTroubles stream.
 */
using System;
using Domain.Entities;
using UniRx;

namespace Domain.Contracts
{
    public interface IAuthService
    {
        void Login(string email, string password, bool remember);
        void Logout();
        ReadOnlyReactiveProperty<Credentials?> Credentials { get; }
        IObservable<System.Exception> ObserveTroubles();
        void HackLogin();
    }
}
