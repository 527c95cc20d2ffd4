/*
 * Launches a tour by id. Execute claims the idle status, fetches metadata from the repository and
 * falls back to the server when that fails. Either success goes to Handle, which parses the
 * metadata, picks the closest texture resolution, marks Launching, awaits the launcher and marks
 * Playing. Any failure along the way is recorded through SetAsTrouble. Both methods are async
 * void, so callers cannot await the outcome and must watch the status instead.
 */
using System;
using System.Linq;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.CoreCases
{
    public class LaunchTour
    {
        readonly ITourLauncher tourLauncher;
        readonly ITourMetaRepository tourMetaRepository;
        readonly ITourLaunchStatusHolder statusRepo;
        private readonly IServerApi serverapi;
        private ICredentialsRepository credentialsRepository;

        public LaunchTour(ITourLauncher tourLauncher, ITourMetaRepository tourMetaRepository,
            ITourLaunchStatusHolder statusRepo, IServerApi serverapi,ICredentialsRepository credentialsRepository)
        {
            this.tourLauncher = tourLauncher;
            this.tourMetaRepository = tourMetaRepository;
            this.statusRepo = statusRepo;
            this.serverapi = serverapi;
            this.credentialsRepository = credentialsRepository;
        }

        public async void Execute(int tourId, int targetTexturesResolution, IStartPoint startPoint = null)
        {
            // Only an idle holder may start a launch. GettingMeta is set before the first await,
            // so a repeated call on the same thread is rejected rather than starting a second
            // launch.
            if (!(statusRepo.Get() is TourLaunchStatus.NothingIsHappening))
            {
                return;
            }

            statusRepo.Set(new TourLaunchStatus.GettingMeta());

            // useFirstValue takes only the first emission of the repository observable and ignores
            // later ones.
            Either<UnableToGetMeta, TourMeta> eitherMeta =
                await tourMetaRepository.GetMetaOfTour(tourId).ToUniTask(useFirstValue: true);

            eitherMeta.Match(async unable =>
                {
                    // Server fetch is the fallback when the local metadata is unavailable; the
                    // server api signs the request with the user's token itself.
                    var serverMeta = await serverapi.GetMetaOfTour(tourId);

                    // A server failure ends the attempt as MetaNotFound, with "UnableToGetMeta "
                    // prefixed to the server's message.
                    serverMeta.Match(
                        unableserver => statusRepo.SetAsTrouble(new TourLaunchStatus.MetaNotFound(tourId,
                            "UnableToGetMeta " + unableserver.Message)),
                        tourMeta => Handle(tourMeta, targetTexturesResolution, startPoint));
                },
                tourMeta => Handle(tourMeta, targetTexturesResolution, startPoint));
        }

        private async void Handle(TourMeta rawMeta, int targetTexturesResolution, IStartPoint startPoint)
        {
            TourMetaData meta;
            try
            {
                // Config reads sit inside the try, so a missing or non-absolute app domain is also
                // reported as UnableToReadMeta.
                var appDomain = new Uri(Configuration.Value<string>(Cfg.AppDomain), UriKind.Absolute);
                var lang = Configuration.Value<string>(Cfg.Lang);
                // The lambda supplies localized floor labels through the Floor_f resource.
                meta = TourMetaDataDeserializer.Execute(rawMeta.Value, lang,
                    floor => Localization.Localized(R.Floor_f, floor),
                    appDomain);
            }
            catch (Exception e)
            {
                statusRepo.SetAsTrouble(new TourLaunchStatus.UnableToReadMeta(e));

                return;
            }

            // Picks the resolution with the smallest distance to the target; OrderBy is stable, so
            // ties go to the earlier entry. With [512, 1024, 2048] and target 1500 the distances
            // are 988, 476 and 548, so 1024 is chosen.
            var resolution = meta.Resolutions
                .OrderBy(res => Math.Abs(res - targetTexturesResolution))
                .First();

            statusRepo.Set(new TourLaunchStatus.Launching(meta, resolution));

            try
            {
                // Any exception from Launch skips the Playing update and is recorded as
                // FailedToLaunchTour, replacing Launching.
                var tourObject = await tourLauncher.Launch(meta, resolution, startPoint);

                statusRepo.Set(new TourLaunchStatus.Playing(meta, resolution, tourObject: tourObject));
            }
            catch (Exception e)
            {
                statusRepo.SetAsTrouble(new TourLaunchStatus.FailedToLaunchTour(e));
            }
        }
    }
}
