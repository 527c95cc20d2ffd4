/*
 * Declares a store that writes, reads and deletes integer arrays under string keys, with separate
 * save and read calls for the portfolio and user estate id responses.
 */
using Domain.Contracts;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace App.Gateways
{
    [UsedImplicitly]
    public interface IHierarchySaveSystem
    {
        void Write(string key, int[] value);

        void Delete(string key);
        
        int[] Read(string key);
        
        PortfolioEstateIdsResponse ReadPortfolioEstateIdsResponse();
        
        void SavePortfolioEstateIdsResponse(PortfolioEstateIdsResponse response);
        
        UserEstateIdsResponse ReadUserEstateIdsResponse();
        
        void SaveUserEstateIdsResponse(UserEstateIdsResponse response);
    }
}
