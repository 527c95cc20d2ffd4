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
	/// Репозиторий с "демо" базой
	/// </summary>
	public class Demo_LocalTourFilesRepository : ILocalTourFilesRepository
	{
		/// <summary>
		/// Bound by the "Demo" id, so it reads a separate database from the main repository.
		/// </summary>
		[Inject(Id = "Demo")] private IDatabase db;
		[Inject(Id = "Demo")] private IDatabaseDependencyRuleViolation dbvio;
		[Inject(Id = "Demo")] private IPersistencePathsEvaluator evaluator;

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

		public void DeleteAll()
		{
			Debug.Log($"DeleteAllContentUseCase :: Start");

			// Отключиться от базы
			dbvio.Close();

			// Only the demo folder, where the demo database lies, is cleared; the main repository's
			// tours stay.
			var basePath = Path.GetDirectoryName(evaluator.EvalForDatabase());
			var toursLocalPath = Path.Combine(basePath);

			// Must come after Close; an open database file can make the recursive delete throw.
			Directory.Delete(toursLocalPath, true);

			// The folder is recreated empty so later writes under it do not fail.
			Directory.CreateDirectory(toursLocalPath);

			Debug.Log($"DeleteAllContentUseCase :: Finish");
		}
	}
}
