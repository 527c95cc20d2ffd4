/*
 * Applies a content patch for one tour in three stages that run in order. First the file records
 * in storage are updated. Then every file still marked not downloaded is fetched to disk. Last,
 * files marked for deletion are removed from disk and from storage. PatchAsync checks the
 * cancellation token between stages, so a cancelled or failed download skips deletion, and each
 * stage reads from storage what the previous one wrote there.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Domain;
using Domain.Contracts;
using Domain.Contracts.TourContent;
using Domain.Dto;
using Domain.Entities;
using UniRx.Async;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;


namespace App.Gateways.ContentPatcher
{
  public class ContentPatcher : IContentPatcher
  {
      public async UniTask PatchAsync(
        ContentPatch patch, 
        IProgress<int> progress,
        CancellationToken cancellationToken,
        IPersistencePathsEvaluator evaluator,
        IStorageForFiles db 
      )
      {
        Debug.Log("Patch() :: Start");
        var stopwatch = new Stopwatch();

        // Records go in first because the download stage finds its work by querying storage for
        // not-downloaded files, not by reading the patch.
        await UpdateDatabaseRecords(patch, evaluator, db);
        cancellationToken.ThrowIfCancellationRequested();
      
        await DoDownloadingInBackground(patch.TourId, progress, cancellationToken, evaluator.EvalForFile, db);
        cancellationToken.ThrowIfCancellationRequested();
      
        DoDeleting(patch.TourId, db);


        stopwatch.Start();
        Debug.Log("Patch() :: Finish");
      }

      private static async UniTask UpdateDatabaseRecords(ContentPatch patch, IPersistencePathsEvaluator evaluator, IStorageForFiles storageForFiles)
      {
        Debug.Log($"{nameof(UpdateDatabaseRecords)}() :: Start");
        
        // добавим файлы для загрузки
        patch.Download.ToList().ForEach(tourFile =>
        {
            // лучше добавить сразу определение локального пути, чтобы избежать удаление из списка
            tourFile.LocalUrl = evaluator.EvalForFile(tourFile.Url);
        });

        await storageForFiles.AddFilesForTour(patch.TourId, patch.Download);
	      
        // A file listed in both Delete and Download, matched by Url, is kept: for Delete {a, b}
        // and Download {b}, only a is removed.
        var filesToRemove = patch.Delete.Where(del =>
            patch.Download.All(dowl => dowl.Url != del.Url));

        await storageForFiles.RemoveFilesFromTour(patch.TourId, filesToRemove);

        Debug.Log($"{nameof(UpdateDatabaseRecords)}() :: Finish");
      }

      private static async UniTask DoDownloadingInBackground(
        int tourId, 
        IProgress<int> progress, 
        CancellationToken cancellationToken,
        Func<string, string> localUrlEvaluator,
        IStorageForFiles storageForFiles
      )
      {
	      Debug.Log($"{nameof(DoDownloadingInBackground)}() :: Start");
	      var files = storageForFiles.GetFilesWithStatusNotDownloadedForTour(tourId);
	      
	      int count = files.Count();
	      // With nothing pending, progress receives a single 0 and no worker task is started.
	      if (count == 0)
	      {
		      progress.Report(0);
		      return;
	      }

	      Exception taskException = null;
	      
	      await Task.Run(() =>
	      {
		      // Progress counts down the remaining files: with 5 files it reports 5, 4, 3, 2, 1.
		      int remaining = count;
		      // Files download one after another on a worker thread through a single WebClient, so
		      // one failing file stops the rest.
		      using var webClient = new WebClient();
		      
		      foreach (var file in files)
		      {
			      cancellationToken.ThrowIfCancellationRequested();

			      var destination = localUrlEvaluator(file.Url); 

			      try
			      {
				      string dir = Path.GetDirectoryName(destination);
				      // Nested destination paths may not exist yet, so the parent folder is
				      // created before each download.
				      if (!Directory.Exists(dir))
				      {
					      Directory.CreateDirectory(dir);
				      }
 
				      webClient.DownloadFile(new Uri(file.Url), destination);
				      // A file is marked downloaded only after DownloadFile returns, so an
				      // interrupted run leaves unfinished files still marked not downloaded.
				      storageForFiles.MarkFileAsDownloaded(file.Id, destination);

				      progress.Report(remaining);
				      --remaining;
			      }
			      catch (Exception e)
			      {
				      taskException = e;
				      throw;
			      }           
		      }

	      }, cancellationToken);
	      
	      if (taskException != null)
	      {
		      Debug.Log($"DoDownloading().task :: Что-то пошло не так в задаче : \n{taskException}");
		      throw taskException;
	      }

	      Debug.Log("DoDownloading() :: Finish");
      }
      
      private static void DoDeleting(int tourId, IStorageForFiles storageForFiles)
      {
        var files = storageForFiles.GetFilesWithStatusToDeleteForTour(tourId);
        // Records without a local path have nothing on disk to delete, but the call after the loop
        // still drops their records.
        var filesToDelete = files.Where(x => !System.String.IsNullOrEmpty(x.LocalUrl));

        foreach (var file in filesToDelete)
        {
          File.Delete(file.LocalUrl);
        }

        storageForFiles.RemoveFilesRecordsWithStatusToDeleteForTour(tourId);
        Debug.Log($"{nameof(DoDeleting)}() :: Finish");
      }
  }
}
