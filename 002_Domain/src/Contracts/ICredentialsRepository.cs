/*
 * Storage for the current credentials or the failure to obtain them, kept as an Either that can be
 * read once, replaced, or watched for changes.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface ICredentialsRepository
    {
        IObservable<Either<Exception, Credentials>> Observe();
        Either<Exception, Credentials> Get();
        void Set(Either<Exception, Credentials> eitherCredentials);
    }
}
