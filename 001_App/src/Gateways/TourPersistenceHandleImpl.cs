/*
 * Keeps a tour's files on the device. A file is downloaded by URL, its bytes are stored in the
 * binary cache keyed by URI, and that URI is then linked to the tour id. EvaluateDiff asks for the
 * tour's full file list again and reports as missing each file whose URI is not cached. Its
 * changed and removed lists are always empty.
 */
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Entities;
using System;
using System.Linq;
using Domain.UseCases;
using Domain.UseCases.Api;
using UniRx.Async;
using UnityEngine.Networking;

namespace App.Gateways
{
    public class TourPersistenceHandleImpl : ITourPersistenceHandle
    {
        private readonly GetTourFiles getTourFiles;
        private readonly IAuthService auth;
        private readonly ICache<Uri, byte[]> binaryCache;
        private readonly ICacheLinker linker;

        public TourPersistenceHandleImpl(ICacheLinker linker, ICache<Uri, byte[]> binaryCache, IAuthService auth, GetTourFiles getTourFiles)
        {
            this.linker = linker;
            this.binaryCache = binaryCache;
            this.auth = auth;
            this.getTourFiles = getTourFiles;
        }

        /// <summary>
        /// Allows both relative and absolute URLs from the file entry.
        /// </summary>
        private static Uri ToUri(TourFile file) => new Uri(file.Url, UriKind.RelativeOrAbsolute);

        public async UniTask DownloadForTour(int tourId, TourFile file)
        {
            var uri = ToUri(file);
            using var req = UnityWebRequest.Get(uri);
            await req.SendWebRequest();

            // A failed request throws, so no error body is cached as the file.
            UnityWebRequestExtensions.ThrowIfError(req);
            // The bytes are stored before the link is made, so a linked URI always has cached data
            // behind it.
            binaryCache.Put(uri, req.downloadHandler.data, true);
            linker.Link(tourId, uri.AbsoluteUri);
        }

        public async UniTask DeleteForTour(int tourId, TourFile file)
        {
        }

        /// <summary>
        /// Only the Resolution of the files argument is used; its file list is replaced by a fresh
        /// request. When there are no credentials, an empty token is sent.
        /// </summary>
        public async UniTask<Diff> EvaluateDiff(int tourId, TourFiles files)
        {
            // get all files that i don't have anywhere
            var allFiles = await getTourFiles.ExecuteAsync(new GetTourFilesParams
            {
                TourId = tourId,
                Resolution = files.Resolution,
                AuthToken = auth.Credentials.Value?.Token ?? string.Empty
            });

            // A file counts as present if its URI is cached at all, even when it is linked to
            // another tour.
            var missing = allFiles
                .Where(file => !binaryCache.Has(ToUri(file)))
                .ToArray();

            var changed = Array.Empty<TourFile>();
            var removed = Array.Empty<TourFile>();

            return new Diff(missing, changed, removed);
        }
    }
}
