/*
 * Turns commands passed to Execute into server requests and publishes each outcome on one of four
 * observable streams. All four read the same command subject, keep only their own command type,
 * start the matching async call once per command and wrap the result in Either, so a failed
 * request becomes a value instead of ending the stream. The estate-list streams use Switch, so a
 * newer pull drops the result of an older one still in flight. The tour streams use SelectMany, so
 * pulls for several estates run side by side and each result is tagged with its estate id. The
 * subject does not replay, so subscribers must attach before Execute is called. Tour files and
 * tour meta are fetched directly through awaitable methods instead.
 */
using Domain;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.Api;
using Domain.UseCases.Api.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Async;
using UnityEngine;
using Zenject;

namespace App.Gateways
{
    public class ServerApiImpl : IServerApi
    {
        /// <summary>
        /// The API client: the two awaitable methods use this field, while the constructor hands
        /// the same client to the static request helpers.
        /// </summary>
        private readonly global::Domain.UseCases.Api.Api api;
        /// <summary>
        /// The only input for all four streams; commands pushed here before a stream has a
        /// subscriber are lost.
        /// </summary>
        private readonly Subject<ServerApiCommand> commandsSubject;

        public IObservable<Either<ObserveUserEstatesProblem, Estate[]>> ObserveUserEstates { get; }
        public IObservable<Either<ObservePortfolioEstatesProblem, Estate[]>> ObservePortfolioEstates { get; }
        public IObservable<Either<Exception, EstateToursChange>> ObserveChangeOfToursOfAnyUserEstate { get; }
        public IObservable<Either<Exception, EstateToursChange>> ObserveChangeOfToursOfAnyPortfolioEstate { get; }

        public ServerApiImpl(global::Domain.UseCases.Api.Api api)
        {
            this.api = api;

            commandsSubject = new Subject<ServerApiCommand>();

            // The pipeline is built separately for each subscription, so two subscribers to this
            // stream cause two requests per command. Switch drops the first result when a second
            // pull arrives before it completes.
            ObserveUserEstates = commandsSubject.Where(cmd => cmd is ServerApiCommand.PullUserEstates)
                .Select(cmd => (ServerApiCommand.PullUserEstates)cmd)
                .Select(cmd =>
                    EstatesDotGetListAsync(api, cmd.Credentials.Token).ToObservable()
                        .Take(1))
                .Switch();

            ObservePortfolioEstates = commandsSubject.Where(cmd => cmd is ServerApiCommand.PullPortfolioEstates)
                .Select(cmd => (ServerApiCommand.PullPortfolioEstates)cmd)
                .Select(cmd =>
                    PortfolioDotGetEstates(api).ToObservable()
                        .Take(1))
                .Switch();

            // SelectMany keeps every request, so pulls for estates 3 and 7 both emit, each in
            // whatever order they complete.
            ObserveChangeOfToursOfAnyUserEstate = commandsSubject
                .Where(cmd => cmd is ServerApiCommand.PullToursOfUserEstate)
                .Select(cmd => (ServerApiCommand.PullToursOfUserEstate)cmd)
                .SelectMany(cmd =>
                    ToursDotGetListAsync(api, cmd.EstateId)
                        .ToObservable().Take(1)
                        .SelectEither(
                            Either<Exception, EstateToursChange>.From,
                            (badges) => Either<Exception, EstateToursChange>.From(new EstateToursChange(cmd.EstateId, badges))));

            ObserveChangeOfToursOfAnyPortfolioEstate = commandsSubject
                .Where(cmd => cmd is ServerApiCommand.PullToursOfPortfolioEstate)
                .Select(cmd => (ServerApiCommand.PullToursOfPortfolioEstate)cmd)
                .SelectMany(cmd =>
                    PortfolioDotGetTours(api, cmd.EstateId)
                        .ToObservable().Take(1)
                        .SelectEither(
                            ex =>
                            {
                                // Logged for every failure of this request, whatever its exception
                                // type.
                                UnityEngine.Debug.Log($"Timeout {cmd.EstateId}");

                                return Either<Exception, EstateToursChange>.From(ex);
                            },
                            (badges) => Either<Exception, EstateToursChange>.From(new EstateToursChange(cmd.EstateId, badges))));
        }

        /// <summary>
        /// OnNext runs the filter chains synchronously up to the point where each matching request
        /// starts.
        /// </summary>
        public void Execute(ServerApiCommand command) => commandsSubject.OnNext(command);

        /// <summary>
        /// Uses the token held by the client itself. Request errors and parse errors in
        /// DeserializeTourFiles both become Left.
        /// </summary>
        public async UniTask<Either<Exception, TourFiles>> GetFilesOfTour(int tourId, int desiredTexturesResolution)
        {
            try
            {
                return Either<Exception, TourFiles>.From(
                    DeserializeTourFiles(
                        await api.ToursDotGetFilesAsync(tourId, desiredTexturesResolution, api.Token)
                    ));
            }
            catch (Exception ex)
            {
                return Either<Exception, TourFiles>.From(ex);
            }
        }

        public async UniTask<Either<Exception, TourMeta>> GetMetaOfTour(int tourid)
        {
            try
            {
                return Either<Exception, TourMeta>.From(new TourMeta(
                    await api.ToursDotGetMetaAsync(tourid)
                ));
            }
            catch (Exception ex)
            {
                return Either<Exception, TourMeta>.From(ex);
            }
        }

        private static async UniTask<Either<ObserveUserEstatesProblem, Estate[]>> EstatesDotGetListAsync(global::Domain.UseCases.Api.Api api, string token)
        {
            // Null and empty tokens are treated alike and never reach the network.
            if (string.IsNullOrEmpty(token))
                return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.NoAuthData());

            try
            {
                var raw = await api.EstatesDotGetListAsync(token);

                // The server can report an error inside the response body, so the body is checked
                // before it is read as estates.
                VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

                return Either<ObserveUserEstatesProblem, Estate[]>.From(JsonConvert.DeserializeObject<Estate[]>(raw));
            }
            catch (NetworkException)
            {
                return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.BadConnection());
            }
            catch (HttpException)
            {
                return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.BadConnection());
            }
            catch (VelvovexErrorException ex)
            {
                // Only the first error decides the result: codes 100 to 103 give BadAuthData, 104
                // gives UserBanned, and any other code, such as 105 or 99, gives Internal.
                var code = ex.ErrorsList.First().Code;

                if (code >= 100 && code < 104)
                    return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.BadAuthData(ex.Message));
                if (code == 104)
                    return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.UserBanned());

                return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.Internal(ex.Message));
            }
            catch (Exception ex)
            {
                return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.Internal(ex.Message));
            }
        }


        /// <summary>
        /// Takes no token and does not check the body for an error payload. Network and HTTP
        /// failures give BadConnection, and every other exception gives Internal carrying its
        /// message.
        /// </summary>
        private static async UniTask<Either<ObservePortfolioEstatesProblem, Estate[]>> PortfolioDotGetEstates(global::Domain.UseCases.Api.Api api)
        {
            try
            {
                return Either<ObservePortfolioEstatesProblem, Estate[]>.From(JsonConvert.DeserializeObject<Estate[]>(await api.PortfolioDotGetEstates()));
            }
            catch (NetworkException)
            {
                return
                    Either<ObservePortfolioEstatesProblem, Estate[]>.From(new ObservePortfolioEstatesProblem.BadConnection());
            }
            catch (HttpException)
            {
                return
                    Either<ObservePortfolioEstatesProblem, Estate[]>.From(new ObservePortfolioEstatesProblem.BadConnection());
            }
            catch (VelvovexErrorException e)
            {
                return
                    Either<ObservePortfolioEstatesProblem, Estate[]>.From(new ObservePortfolioEstatesProblem.Internal(e.Message));
            }
            catch (Exception e)
            {
                return
                    Either<ObservePortfolioEstatesProblem, Estate[]>.From(new ObservePortfolioEstatesProblem.Internal(e.Message));
            }
        }

        /// <summary>
        /// Any exception, from the request or from parsing, is returned as Left without being
        /// sorted into kinds.
        /// </summary>
        private static async UniTask<Either<Exception, TourBadge[]>> ToursDotGetListAsync(global::Domain.UseCases.Api.Api api, int estateId)
        {
            try
            {
                return Either<Exception, TourBadge[]>.From(JsonConvert.DeserializeObject<TourBadge[]>(await api.ToursDotGetListAsync(estateId)));
            }
            catch (Exception ex)
            {
                return Either<Exception, TourBadge[]>.From(ex);
            }
        }

        private static async UniTask<Either<Exception, TourBadge[]>> PortfolioDotGetTours(global::Domain.UseCases.Api.Api api, int estateId)
        {
            try
            {
                return Either<Exception, TourBadge[]>.From(JsonConvert.DeserializeObject<TourBadge[]>(await api.PortfolioDotGetTours(estateId)));
            }
            catch (Exception ex)
            {
                return Either<Exception, TourBadge[]>.From(ex);
            }
        }

        /// <summary>
        /// Reads only the first element of the top-level JSON array, for example
        /// [{"id":5,"resolution":1024,"total_size":300,"files":[...]}] gives TourFiles(5, 1024,
        /// files, 300).
        /// </summary>
        private static TourFiles DeserializeTourFiles(string raw)
        {
            var jtoken = JArray.Parse(raw).First;

            // Local function reading the "files" array of the first element; each entry is
            // converted to a TourFile separately, in array order.
            TourFile[] ParseArray()
            {
                var jfiles = jtoken["files"] as JArray;
                var list = new List<TourFile>();
                foreach (var jfile in jfiles)
                {
                    var file = jfile.ToObject<TourFile>();
                    list.Add(file);
                }

                return list.ToArray();
            }

            var files = ParseArray();
            var id = jtoken["id"].ToObject<int>();
            var resolution = jtoken["resolution"].ToObject<int>();
            var total = jtoken["total_size"].ToObject<int>();

            return new TourFiles(id, resolution, files, total);
        }
    }
}
