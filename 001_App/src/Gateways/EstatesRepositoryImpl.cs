/*
 * Passes estate reads and writes straight to the injected database. Reads return observables of
 * either an exception or the estates. Writes log any failure to the Unity console and then rethrow
 * it.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using UnityEngine;

namespace App.Gateways
{
    public class EstatesRepositoryImpl : IEstateRepository
    {
        private readonly IImaginaryDatatbase database;

        public EstatesRepositoryImpl(IImaginaryDatatbase database)
        {
            this.database = database;
        }

        public IObservable<Either<Exception, Estate>> GetEstate(int estateId)
        {
            return database.GetEstate(estateId);
        }

        public IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds)
        {
            return database.GetEstates(estateIds);
        }

        public void SetEstate(Estate estate)
        {
            try
            {
                database.InsertOrReplace(estate);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Writes estates one at a time. An exception on one estate ends the loop, so earlier
        /// estates stay written and later ones are skipped.
        /// </summary>
        public void SetEstates(Estate[] estates)
        {
            foreach (var estate in estates)
            {
                SetEstate(estate);
            }
        }
    }
}
