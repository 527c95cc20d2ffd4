using App.Gateways.Database;
using Domain.Contracts;
using Domain.Contracts.TourContent;
using Domain.Entities;
using System.Collections.Generic;
using System.IO;
using UniRx.Async;
using UnityEngine;
using Zenject;

namespace App.Gateways.TourFilesRepositories
{
    /// <summary>
    /// Tours stored in the local database; DeleteAll wipes every file under the app's persistent
    /// data folder.
    /// </summary>
    public class LocalTourFilesRepository : ILocalTourFilesRepository
    {
        [Inject] private IDatabase db;
        [Inject] private IDatabaseDependencyRuleViolation dbvio;

        /// <summary>
        /// Получить загруженные файлы тура. Если тур целиком не загружен -- вернёт пустую коллекцию
        /// </summary>
        /// <param name="tourId"></param>
        /// <returns></returns>
        public UniTask<IEnumerable<TourFile>> Get(int tourId) => UniTask.FromResult(db.GetFiles(tourId));

        /// <summary>
        /// Проверить, загружен ли весь тур целиком
        /// </summary>
        /// <param name="tourId"></param>
        /// <returns></returns>
        public UniTask<bool> Has(int tourId) => UniTask.FromResult(db.HasFiles(tourId));

        /// <summary>
        /// The database is closed first so its file is not held open while the folder is deleted.
        /// </summary>
        public void DeleteAll()
        {
            Debug.Log($"DeleteAllContentUseCase :: Start");

            // Отключиться от базы
            dbvio.Close();

            // Path.Combine with one argument returns it unchanged, so the whole persistent data
            // folder is deleted, not just a tours subfolder.
            var basePath = Application.persistentDataPath;
            var toursLocalPath = Path.Combine(basePath);

            // Recursive delete throws if the folder is missing or a file in it is still locked.
            Directory.Delete(toursLocalPath, true);

            // Recreated at once so later writes to the persistent data path still find the folder.
            Directory.CreateDirectory(toursLocalPath);

            Debug.Log($"DeleteAllContentUseCase :: Finish");
        }
    }
}
