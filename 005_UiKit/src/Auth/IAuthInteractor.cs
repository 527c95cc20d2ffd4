/*
 * Starts a login with login and password, and streams results as either an exception or
 * credentials.
 */
using UiKit.Base;
using Domain.Entities;
using System;

namespace UiKit.Auth
{
    public interface IAuthInteractor : IInteractor
    {
        void ExecuteAuth(string login, string pass);
        IObservable<Either<Exception, Credentials>> AuthResponseAsObservable();
    }
}
