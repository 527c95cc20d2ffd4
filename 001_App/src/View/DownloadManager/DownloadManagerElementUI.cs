/*
 * One row of the download list. It shows a tour's title, size and progress in one of three layouts
 * (downloading, offline, waiting for update) and turns its two click handlers into streams of the
 * tour id. Each Set call stores the badge and redraws only when the badge differs from the stored
 * one. Reset clears the stored badge, so the next Set call always redraws and clicks emit nothing
 * until then. TourSize formats byte counts as whole megabytes or as gigabytes.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using UnityEngine.Rendering;
using App.Presentation.BadgesComponents;
using Domain.Entities;
using TMPro;

namespace App.View.DownloadManager
{

    public class DownloadManagerElementUI : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI titleText;

        [SerializeField] 
        private TextMeshProUGUI sizeText;

        [SerializeField]
        private GameObject deleteButton;

        [SerializeField] 
        private GameObject updateButton;

        [SerializeField]
        private GameObject pauseButton;

        [SerializeField] 
        private GameObject resumeButton;

        [SerializeField]
        private GameObject processObj;

        [SerializeField]
        private Image processImage;

        [SerializeField]
        private GameObject border;
        
        [SerializeField]
        private GameObject bigBorder;

        /// <summary>
        /// Null until a Set call; while null, both click methods emit nothing.
        /// </summary>
        private TourBadge? tour;

        /// <summary>
        /// Main and additional clicks go out on separate streams carrying the same tour id; the
        /// subscriber decides what each click means.
        /// </summary>
        private Subject<int> mainSubject = new Subject<int>();
        private Subject<int> additionalSubject = new Subject<int>();

        public IObservable<int> MainObserve() => mainSubject;

        public IObservable<int> AdditionalObserve() => additionalSubject;
        
        public void MainClick()
        {
            if (tour != null)
                mainSubject.OnNext(tour.Value.Id);
        }
        
        public void AdditionalClick()
        {
            if (tour != null)
                additionalSubject.OnNext(tour.Value.Id);
        }

        public void Reset()
        {
            tour = null;
        }

        public void SetActiveBorder(bool active)
        {
            border.SetActive(active);
            bigBorder.SetActive(!active);
        }

        public void SetDownloadingTour(TourBadge tourStatus)
        {
            // Skips the redraw only when both the badge and its persistence status equal the
            // stored ones, so a change in progress alone still redraws.
            if (tour != null && tour.Value.Equals(tourStatus) && tour.Value.PersistenceStatus.Equals(tourStatus.PersistenceStatus))
                return;
            tour = tourStatus;
            titleText.text = tourStatus.Title;
			
            deleteButton.SetActive(true);
            updateButton.SetActive(false);
            // Resume shows only for Online, and pause only for Downloading or Order; any other
            // status shows neither.
            resumeButton.SetActive(tourStatus.PersistenceStatus is TourPersistenceStatus.Online);
            pauseButton.SetActive(tourStatus.PersistenceStatus is TourPersistenceStatus.Downloading || tourStatus.PersistenceStatus is TourPersistenceStatus.Order);
            processObj.SetActive(true);
            var size = TourStatusBadge.GetTourSizeInBytes(tourStatus.PersistenceStatus);
            var progress = TourStatusBadge.GetProgress(tourStatus.PersistenceStatus);
            // Floors the progress, so 0.756 shows 75% and a tour shows 100% only when progress
            // reaches 1.
            var percent = Mathf.FloorToInt(100f * progress);
            sizeText.text = $"{percent}% ({TourSize.SizeToString(tourStatus.PersistenceStatus.DownloadedBytes)} of {TourSize.SizeToString(size)})";
            processImage.fillAmount = progress;
        }

        public void SetOfflineTour(TourBadge tourStatus)
        {
            if (tour != null && tour.Value.Equals(tourStatus))
                return;
            
            tour = tourStatus;
            
            titleText.text = tourStatus.Title;

            deleteButton.SetActive(true);
            updateButton.SetActive(false);
            pauseButton.SetActive(false);
            resumeButton.SetActive(false);
            processObj.SetActive(false);
            sizeText.text = TourSize.SizeToString(tourStatus.PersistenceStatus.DownloadedBytes);
        }

        public void SetUpdateTour(TourBadge tourStatus)
        {
            if (tour != null && tour.Value.Equals(tourStatus))
                return;
            
            tour = tourStatus;
            
            titleText.text = tourStatus.Title;

            deleteButton.SetActive(false);
            updateButton.SetActive(true);
            pauseButton.SetActive(false);
            resumeButton.SetActive(false);
            processObj.SetActive(false);
            // This layout expects a Deprecated status. With any other status the as-cast gives
            // null and the next line throws.
            var deprecatedState = tourStatus.PersistenceStatus as TourPersistenceStatus.Deprecated;
            sizeText.text = TourSize.SizeToString(deprecatedState.TargetSizeAfterUpdate);
        }
    }

    public static class TourSize
    {
        /// <summary>
        /// Integer division floors to whole megabytes before any gigabyte check. For example,
        /// 1,572,864 bytes gives 1MB, and anything under 1 MB gives 0MB.
        /// </summary>
        public static string SizeToString(long size)
        {
            long MegaBytes = (size / 1024) / 1024;
            var GigaBytes = (double)MegaBytes / 1024;

            // Gigabytes are used only above 1: 1536 MB gives "1.5GB", but exactly 1024 MB gives
            // "1024MB". The "#.##" format follows the current culture's decimal separator.
            return GigaBytes > 1 ? GigaBytes.ToString("#.##") + "GB" : MegaBytes.ToString() + "MB";
        }
    }
}
