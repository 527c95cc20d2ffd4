/*
 * Stores and reads raw tour meta JSON as local files, using the database and path evaluator bound
 * under the "Demo" id. Saving writes the text to the evaluator's meta path, creating the folder if
 * needed, and then records that path in the database. Reading looks the path up and throws when
 * none is stored. GetById parses the raw text with the current language code and names floors
 * "Floor_" followed by the floor value.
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
    public class Demo_LocalTourMetaRepository : ILocalTourMetaRepository
    {
        [Inject(Id = "Demo")]
        private IDatabase database;

        [Inject(Id = "Demo")]
        private IPersistencePathsEvaluator evaluator;

        public async UniTask<TourMetaData> GetById(int tourId)
        {
            string raw = await GetRawById(tourId);
            return Execute(raw, Localization.LangCode, floor => "Floor_" + floor);
        }

        public async UniTask<string> GetRawById(int tourId)
        {
            var metaPath = database.GetMetaLocationForTour(tourId);
            if (string.IsNullOrEmpty(metaPath))
            {
                throw new Exception($"LocalTourMetaRepository :: Отсутствует мета для тура {tourId}");
            }

            return File.ReadAllText(metaPath);
        }

        public async UniTask SaveRawMetaForTour(int tourId, string meta)
        {
            string metaPath = evaluator.EvalForMeta(tourId);
            var directory = Path.GetDirectoryName(metaPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(metaPath, meta);
            // The database gets the path only after the file is written, so a failed write records
            // nothing.
            await database.SaveRawMetaForTour(tourId, metaPath);
        }
    }
}
