/*
 * Resolves video actions into something a player can open and publishes it with the action's
 * position. A URL is chosen by format order. It is then served from a file saved earlier, from a
 * new local file written from the binary cache, or as the remote address. Any other action
 * publishes a null video, which the presenter stores as an empty video. Tour status is forwarded
 * as the tour object, null when nothing runs, and that case also deletes saved files.
 */
using Core.TourModules.ActionModule;
using Domain.Contracts.Cache;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Action.Video
{
    public class ActionVideoInteractor : IActionVideoInteractor
    {
        /// <summary>
        /// Each item pairs a file path or URL, or null, with the position the action came from.
        /// </summary>
        private readonly Subject<(string url, Vector3 position)> actionSubject = new Subject<(string url, Vector3 position)>();
        private readonly Subject<Core.ITourObject> tourObjectSubject = new Subject<Core.ITourObject>();
        public IObservable<(string, Vector3)> ActionVideoAsObservable() => actionSubject;
        public IObservable<Core.ITourObject> TourObjectAsObservable() => tourObjectSubject;

        private readonly ICache<Uri, byte[]> binaryCache;
        /// <summary>
        /// Maps a remote URL to the local file written for it. It is filled by ActionClick and
        /// emptied by DeleteVideo.
        /// </summary>
        private Dictionary<Uri, string> videoFilesPath = new Dictionary<Uri, string>();

        /// <summary>
        /// Order of preference: when an action offers both webm and mp4, mp4 is chosen because it
        /// comes first. Keys not in this list are never used.
        /// </summary>
        private readonly string[] format = new string[] { "mp4", "ogv", "vp8", "webm", "mov", "dv", "m4v", "mpg", "mpeg", "avi", "asf", "wmf" };

        public ActionVideoInteractor(
            ExecuteActionUseCase executeActionUseCase,
            GetLaunchedTour getLaunchedTour,
            ICache<Uri, byte[]> binaryCache)
        {
            this.binaryCache = binaryCache;

            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.action is ActionVideo)
                .Select(action => (action.action as ActionVideo, action.position))
                .Subscribe(ActionClick);
            // A second subscription on the same stream, so any non-video action clears the video
            // at position zero.
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => !(action.action is ActionVideo))
                .Subscribe(action =>
                {
                    actionSubject.OnNext((null, Vector3.zero));
                });
            getLaunchedTour.Observe()
                .Subscribe(HandleTourStatus);
        }


        private Uri GetVideo(ActionVideo actionVideo)
        {
            if(actionVideo == null)
            {
                return null;
            }

            foreach (var key in format)
            {
                if (actionVideo.urls.ContainsKey(key))
                {
                    return actionVideo.urls[key];
                }
            }
            return null;
        }

        /// <summary>
        /// Because this is async void and may await the cache, the results of two quick actions may
        /// be published in either order.
        /// </summary>
        private async void ActionClick((ActionVideo action, Vector3 position) action)
        {
            var url = GetVideo(action.action);

            // With no usable format, null is still published so that the popup clears, keeping the
            // click position.
            if (url == null)
            {
                actionSubject.OnNext((null, action.position));
                return;
            }

            // A URL saved earlier in this tour reuses its file without reading the cache again.
            if (videoFilesPath.ContainsKey(url))
            {
                actionSubject.OnNext((videoFilesPath[url], action.position));
                return;
            }
            // Only cached bytes are written to disk; without them, or if writing fails, the remote
            // address is published instead.
            if (binaryCache.Has(url))
            {
                var bytes = await binaryCache.Get(url, default);
                // The file is named after the last URL segment, behind the number of files saved
                // so far, so two URLs ending with the same name keep their own files.
                var name = $"{videoFilesPath.Count}_{url.Segments[url.Segments.Length - 1]}";
                var path = SaveVideoFile(name, bytes);
                if (!string.IsNullOrEmpty(path))
                {
                    videoFilesPath[url] = path;
                    actionSubject.OnNext((path, action.position));
                    return;
                }
            }
            actionSubject.OnNext((url?.AbsoluteUri, action.position));
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    tourObjectSubject.OnNext(playing.TourObject);
                    break;
                // When no tour is running, saved files are deleted; an error stops the loop, and
                // the paths are forgotten all the same.
                case TourLaunchStatus.NothingIsHappening nothing:
                    DeleteVideo();
                    tourObjectSubject.OnNext(null);
                    break;
            }
        }

        /// <summary>
        /// The finally block empties the map even when a delete throws part way.
        /// </summary>
        private void DeleteVideo()
        {
            try
            {
                foreach (var item in videoFilesPath.Values)
                {
                    File.Delete(item);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                videoFilesPath.Clear();
            }
        }

        /// <summary>
        /// Writes into AppPath.Cache. FileMode.Create overwrites a file with the same name. Any
        /// exception is logged and turns into null.
        /// </summary>
        private string SaveVideoFile(string saveFileName, byte[] vidData)
        {
            string newVideoFile = Path.Combine(AppPath.Cache, saveFileName);
            try
            {
                using var fileStream = new FileStream(newVideoFile, FileMode.Create);
                fileStream.Write(vidData, 0, vidData.Length);
                fileStream.Close();

                return newVideoFile;
            }
            catch (System.Exception e)
            {
                Debug.Log("Error while saving Video File: " + e.Message);
                return null;
            }
        }
    }
}
