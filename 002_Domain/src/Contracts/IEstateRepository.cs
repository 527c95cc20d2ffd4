/*
 * Estate store whose getters return observables of Either, with an exception on the left, for one
 * id or many; the setters return void.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    public interface IEstateRepository
    {
        IObservable<Either<System.Exception, Estate>> GetEstate(int estateId);
        IObservable<Either<System.Exception, Estate[]>> GetEstates(int[] estateIds);
        void SetEstate(Estate estate);
        void SetEstates(Estate[] estates);
    }
}
