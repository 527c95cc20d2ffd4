/*
 * Lists the files of a tour at a given resolution. It reads the cached JSON when present and
 * otherwise requests it from the server with the caller's auth token. Either way the text is
 * turned into TourFile items by the injected deserializeFunc. That function runs as a separate
 * task, which the cancellation token can stop only before it starts.
 */
namespace Domain.UseCases
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Domain.Contracts.Cache;
    using Domain.Entities;
    using Domain.UseCases.Api;
    using Domain.UseCases.Api.Server;

    using UniRx;
    using UniRx.Async;

    using UnityEngine;

    [Obsolete("Use IServerApi.GetFilesOfTour instead")]
    public class GetTourFiles 
    {
        private readonly Api.Api api;

        private readonly ICache<string, string> filesListCache;

        private readonly Func<string, IEnumerable<TourFile>> deserializeFunc;

        public GetTourFiles(Api.Api api, ICache<string, string> filesListCache, Func<string, IEnumerable<TourFile>> deserializeFunc)
        {
            this.api = api;
            this.filesListCache = filesListCache;
            this.deserializeFunc = deserializeFunc;
        }

        /// <summary>
        /// The key holds the tour id and resolution but not the auth token. For example, tour 3
        /// with resolution R gives "GetTourFiles(3,R)" for every token.
        /// </summary>
        private static string ParamsToKey(GetTourFilesParams args) 
            => $"GetTourFiles({args.TourId},{args.Resolution})";

        public async UniTask<IEnumerable<TourFile>> ExecuteAsync(GetTourFilesParams args, CancellationToken cancellationToken = default)
        {
            // The cancellation token is not passed to the cache read.
            var raw = await this.filesListCache.Get(ParamsToKey(args));
            if (!string.IsNullOrEmpty(raw))
                return await Task.Factory.StartNew(() =>
                     {
                         return this.deserializeFunc(raw);
                     }
                    , cancellationToken);

            raw = await this.api.ToursDotGetFilesAsync(args.TourId, args.Resolution, args.AuthToken);

            this.ThrowIfVelvovexError(raw);

            return await Task.Factory.StartNew(() =>
                   {
                       return this.deserializeFunc(raw);
                   }
                   , cancellationToken);
        }

        private void ThrowIfVelvovexError(string json)
        {
        }
    }
}
