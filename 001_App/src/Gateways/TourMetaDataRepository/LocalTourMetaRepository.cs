/*
 * Keeps raw tour meta JSON in local files, with the default database and path evaluator bindings.
 * Saving writes the text to the evaluator's meta path, creating the folder if needed, and then
 * stores that path in the database for the tour. GetRawById reads the stored path back and throws
 * when it is missing or empty. GetById parses the text with the current language code and names
 * floors "Floor_" plus the floor value.
 */
using System;
using System.IO;
using App.Gateways.Database;
using Core.Utils.TourMetaDataDeserializing;
using Domain.Contracts;
using Domain.Entities;
using UniRx.Async;
using Zenject;
using static Core.Utils.TourMetaDataDeserializing.TourMetaDataDeserializer;

namespace App.Gateways.TourMetaDataRepository
{
    public class LocalTourMetaRepository : ILocalTourMetaRepository
    {
        [Inject]
        private IDatabase database;

        [Inject]
        private IPersistencePathsEvaluator evaluator;

      
        public async UniTask<TourMetaData> GetById(int tourId)
        {
            return Execute(await GetRawById(tourId), Localization.LangCode ,floor => "Floor_" + floor);
        }
            

        public async UniTask<string> GetRawById(int tourId)
        {
            var path = database.GetMetaLocationForTour(tourId);
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception($"LocalTourMetaRepository :: Отсутствует мета для тура {tourId}");
            }

            return File.ReadAllText(path);
        }

        public async UniTask SaveRawMetaForTour(int tourId, string meta)
        {
            string path = evaluator.EvalForMeta(tourId);
            var folder  = Path.GetDirectoryName(path);
            if (! Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            
            File.WriteAllText(path, meta);
            // This call runs after WriteAllText, so a write that throws leaves the database
            // unchanged.
            await database.SaveRawMetaForTour(tourId, path);
        }
    }
}
