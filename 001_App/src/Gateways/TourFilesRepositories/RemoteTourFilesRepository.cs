/*
 * Downloads a tour's file list at resolution 90000 and parses it with the injected deserializer;
 * failures are logged and rethrown with their original stack.
 */
using App.Gateways.Server;
using Domain.Contracts.TourContent;
using Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;
using UniRx.Async;
using UnityEngine;
using Zenject;

namespace App.Gateways.TourFilesRepositories
{
    public class RemoteTourFilesRepository : IRemoteTourFilesRepository
    {
        [Inject] Api api;
        [Inject] ITourFilesDeserializer deserializer;

        public async UniTask<IEnumerable<TourFile>> Get(int tourId)
        {
            string content;
            try
            {
                var result = await api.ToursDotGetFilesAsync(tourId, 90000);
                content = result;

                // Parsing is queued as a separate task through Task.Factory.StartNew instead of
                // running inline in this method.
                return await Task.Factory.StartNew(() => deserializer.Execute(content));
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                throw;
            }
        }
    }
}
