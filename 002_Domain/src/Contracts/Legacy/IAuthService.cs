/*
 * Async auth contract in which Authentication yields a User, Credentials is a string and HasAuth
 * is a flag.
 */
using Domain.Entities;
using UniRx.Async;

namespace Domain.Contracts.Legacy
{
    public interface IAuthService
    {
        string Credentials { get; }
        bool HasAuth { get; }
        UniTask<User> Authentication(string email, string password, bool remember);
        UniTask Deathentication();
    }
}
