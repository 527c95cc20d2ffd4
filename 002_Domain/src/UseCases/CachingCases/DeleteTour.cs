using System;
using UniRx;
using System.Linq;
using System.IO;
using UniRx.Async;
using UnityEngine;

namespace Domain.UseCases.CachingCases
{
	public class DeleteTour
	{
		private readonly Contracts.IToursRepository tourRepo;
		private readonly Contracts.Cache.ICacheLinker linker;
		private readonly Contracts.Cache.ICacheDatabase cacheDatabase;
		private readonly Contracts.Cache.ITourCacheRecord rec;//то что получили

		private readonly Subject<bool> deleting;

		public DeleteTour(Contracts.IToursRepository tourRepo, Contracts.Cache.ICacheLinker linker, Contracts.Cache.ICacheDatabase cacheDatabase, Contracts.Cache.ITourCacheRecord rec)
		{
			this.tourRepo = tourRepo;
			this.linker = linker;
			this.cacheDatabase = cacheDatabase;
			this.rec = rec;

			deleting = new Subject<bool>();
		}

		public IObservable<bool> ObserveDeleting => deleting;

		public async UniTask Execute(int tourId)
		{
			deleting.OnNext(true);
			try
			{
				var eitherBadge = await tourRepo.GetTour(tourId).Take(1).ToUniTask();

				// When the repository answers with the left side, nothing is changed and only the
				// deleting flag is toggled.
				if (eitherBadge.TryGetRight(out var badge))
				{
					// The badge is switched to Online(0, 0) before any file is touched, so
					// observers of the tour see it as not stored while its files are still being
					// removed.
					tourRepo.SetTour(badge.CopyWithChangedStatus(new Entities.TourPersistenceStatus.Online(0, 0)));

					var records = linker.GetLinkedRecords(tourId);
					var counter = 0;

					// Linked records are read before UnlinkAll because the links of this tour are
					// gone afterwards and could not be listed.
					linker.UnlinkAll(tourId);

					foreach (var record in records)
					{
						if (linker.LinkCount(record.Id) == 0)
						{
							// A file is deleted only when no link to it is left, so files still
							// shared with another tour stay on the device; the count is read
							// after UnlinkAll, so it no longer includes this tour's own link.
							File.Delete(Path.Combine(Entities.AppPath.Cache, record.Destination));
							cacheDatabase.Remove(record.Id);
							counter++;

							// After every sixth deleted file the method yields to the next Update,
							// so a tour with hundreds of files is removed over several frames
							// instead of blocking one.
							if (counter > 5)
							{
								await UniTask.Yield(PlayerLoopTiming.Update);
								counter = 0;
							}
						}
					}

					// The tour's cache record is removed only after every file step has finished;
					// if a delete throws, the catch below skips this and the record stays.
					rec.Remove(tourId);
				}
			}
			catch (Exception e)
			{
				Debug.Log($"Какая-то хуйня произошла во время удаления {e}");
			}
			finally
			{
				// Subscribers of ObserveDeleting always get false after true, even when the tour
				// is missing or a file operation throws.
				deleting.OnNext(false);
			}
		}
	}
}
