/*
 * Drives one tour's status badge. BindTourBadge chooses which of the download, resume, pause,
 * update and progress objects are visible from the tour's persistence status, and sets the
 * progress fill. Click handlers emit the bound tour's id on per-action subjects that other code
 * subscribes to. Before any bind, or after Unbind, clicks emit nothing. The static helpers derive
 * a total size and a 0–1 progress fraction from a status.
 */
using System;
using Domain.Entities;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace App.Presentation.BadgesComponents
{
	public class TourStatusBadge : MonoBehaviour
	{
		[SerializeField] private GameObject downloadButton;
		[SerializeField] private GameObject resumeButton;
		[SerializeField] private GameObject pauseButton;
		[SerializeField] private GameObject updateButton;
		[SerializeField] private GameObject progressObj;
		[SerializeField] private Image processImage;

		private readonly Subject<int> showSubject = new Subject<int>();
		private readonly Subject<int> downloadSubject = new Subject<int>();
		private readonly Subject<int> deleteSubject = new Subject<int>();
		private readonly Subject<int> cancelAndDeleteSubject = new Subject<int>();
		private readonly Subject<int> pauseSubject = new Subject<int>();
		private readonly Subject<int> updateSubject = new Subject<int>();

		private TourBadge? tour;

		public void BindTourBadge(TourBadge model)
		{
			// Rebinding an equal badge with an equal status returns early, so repeated identical
			// updates do not reset the visible objects.
			if (tour.HasValue)
			{
				var oldStatus = tour.Value.PersistenceStatus;

				if (tour.Value.Equals(model) && oldStatus.Equals(model.PersistenceStatus))
				{
					return;
				}
			}

			// The tour is stored before the switch. A status matching no case still retargets
			// clicks to the new id, but the visible objects stay as they were.
			tour = model;
			var status = model.PersistenceStatus;

			switch (status)
			{
				case TourPersistenceStatus.Deprecated _:
					ShowObj(updateButton);
					break;

				case TourPersistenceStatus.Offline _:
				case TourPersistenceStatus.Crash _:
				case TourPersistenceStatus.DeleteOrder _:
				case TourPersistenceStatus.Deleting _:
					{
						// ShowObj with no arguments hides every managed object, so these states
						// show no controls.
						ShowObj();
						break;
					}

				case TourPersistenceStatus.Downloading _:
				case TourPersistenceStatus.Order _:
					{
						ShowObj(progressObj, pauseButton);
						processImage.fillAmount = GetProgress(model.PersistenceStatus);
						break;
					}

				// A partly downloaded Online tour shows progress and resume, and zero bytes shows
				// download. A negative DownloadedBytes matches neither branch and leaves the
				// objects as they were.
				case TourPersistenceStatus.Online online:
					{
						if (online.DownloadedBytes > 0)
						{
							ShowObj(progressObj, resumeButton);
							processImage.fillAmount = GetProgress(model.PersistenceStatus);
						}
						else if (online.DownloadedBytes == 0)
						{
							ShowObj(downloadButton);
						}
						break;
					}
			}
		}

		/// <summary>
		/// Hides all five managed objects first, so only the ones passed end up active, whatever
		/// was shown before.
		/// </summary>
		private void ShowObj(params GameObject[] objs)
		{
			progressObj.SetActive(false);
			downloadButton.SetActive(false);
			resumeButton.SetActive(false);
			pauseButton.SetActive(false);
			updateButton.SetActive(false);
			foreach (var o in objs)
			{
				o.SetActive(true);
			}
		}

		/// <summary>
		/// Only Online, Order and Downloading carry a size. Every other status gives 0, which
		/// GetProgress turns into zero progress.
		/// </summary>
		public static long GetTourSizeInBytes(TourPersistenceStatus status)
		{
			switch (status)
			{
				case TourPersistenceStatus.Online online:
					{
						return online.TourSizeInBytes;
					}
				case TourPersistenceStatus.Order order:
					{
						return order.TourSizeInBytes;
					}
				case TourPersistenceStatus.Downloading downloading:
					{
						return downloading.TourSizeInBytes;
					}
				default:
					return 0;
			}
		}

		public static float GetProgress(TourPersistenceStatus status)
		{
			var allBytes = GetTourSizeInBytes(status);
			if (allBytes != 0)
			{
				var downloadedBytes = status.DownloadedBytes;
				// Example: 2000 of 4000 bytes gives 100*2000/4000 = 50, then 50/100f = 0.5. If
				// more bytes are downloaded than the size, the result is clamped to 1.
				return Mathf.Clamp(100 * downloadedBytes / allBytes / 100f, 0, 1);
			}

			return 0;
		}

		/// <summary>
		/// Clears the bound tour, so clicks emit nothing and the next BindTourBadge redraws even
		/// for the same badge.
		/// </summary>
		public void Unbind()
		{
			tour = null;
		}

		public IObservable<int> ShowObserve() => showSubject;
		public void ShowClick()
		{
			// Each click handler emits only while a tour is bound. The id is read at click time,
			// so it comes from the latest bind.
			if (tour != null)
				showSubject.OnNext(tour.Value.Id);
		}

		public IObservable<int> DownloadObserve() => downloadSubject;
		public void DownloadClick()
		{
			if (tour != null)
				downloadSubject.OnNext(tour.Value.Id);
		}

		public IObservable<int> DeleteObserve() => deleteSubject;
		public void DeleteClick()
		{
			if (tour != null)
				deleteSubject.OnNext(tour.Value.Id);
		}

		public IObservable<int> CancelAndDeleteObserve() => cancelAndDeleteSubject;
		public void CancelAndDeleteClick()
		{
			if (tour != null)
				cancelAndDeleteSubject.OnNext(tour.Value.Id);
		}

		public IObservable<int> PauseObserve() => pauseSubject;
		public void PauseClick()
		{
			if (tour != null)
				pauseSubject.OnNext(tour.Value.Id);
		}

		public IObservable<int> UpdateObserve() => updateSubject;
		public void UpdateClick()
		{
			if (tour != null)
				updateSubject.OnNext(tour.Value.Id);
		}
	}
}
