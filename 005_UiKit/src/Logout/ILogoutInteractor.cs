/*
 * Logs out, and exposes credential state as either an exception or credentials.
 */
using UiKit.Base;
using Domain.Entities;
using System;

namespace UiKit.Logout
{
    public interface ILogoutInteractor : IInteractor
    {
        void Logout();
        IObservable<Either<Exception, Credentials>> ObserveCredentials { get; }
    }
}
