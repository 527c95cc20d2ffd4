/*
 * Builds the domain layer in the Zenject container. It creates the Api client from the
 * configuration, then constructs the tour, estate, login, cache and download use cases by hand and
 * binds most of them as single shared instances. The hand-built objects are passed straight into
 * each other and share one Database, so each must be created before anything that takes it. The
 * Database, caches and legacy tour services are resolved from bindings made by
 * InnerDependencyInstaller and GatewaysDependencyInstaller, so both must install first. The
 * interactors at the end gather these use cases for the presenters, and the tour interactor's
 * RestoreDownloadingTours runs only after everything is bound.
 */
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Api;
using Domain.UseCases.AuthCases;
using Domain.UseCases.CachingCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.Playing;
using Domain.UseCases.TourCases;
using Domain.UseCases.Authorization;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using UiKit.Action;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.Action.ToggleOverlay;
using UiKit.Action.Video;
using UiKit.Overlay;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using App.Interactor;
using App.Gateways;
using App.Gateways.Server;
using UnityEngine;
using Zenject;
using Cfg = Domain.Entities.Cfg;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Domain.Contracts.Legacy;
using ICurrentMetaRepository = Domain.Contracts.Legacy.ICurrentMetaRepository;
using ITourLauncherService = Domain.Contracts.Legacy.ITourLauncherService;
using ITourStateObservableRepository = Domain.Contracts.Legacy.ITourStateObservableRepository;
using IUpdateInfoRepository = Domain.Contracts.Legacy.IUpdateInfoRepository;

namespace App.Di
{
    using Database = Gateways.Database.Database;

    public class DomainDependencyInstaller : MonoInstaller
    {
        /// <summary>
        /// These two constants and Application.version are the fixed, non-configurable arguments of
        /// the Api constructor.
        /// </summary>
        private const string ApiClientType = "windowsplayer";
        private const string ApiVersion = "2.0";

        public override void InstallBindings()
        {
            // The Api is built first because most use cases below take it. Its language is read
            // once, here, from Cfg.Lang, which ProjectDependencyMonoInstaller sets to the default
            // language when the configured one fails to load.
            var api = new Api(
                Configuration.Value<string>(Cfg.AppDomain),
                Configuration.Value<string>(Cfg.ApiDomain),
                ApiClientType,
                Application.version,
                ApiVersion,
                Configuration.Value<string>(Cfg.Lang),
                new ProjectDependencyMonoInstaller.JsonConverter<UsersDotAuthorizeResponse>());
            // BindInterfacesAndSelfTo lets this one Api instance be resolved both as Api and as
            // any interface it implements.
            Container.BindInterfacesAndSelfTo<Api>().FromInstance(api).AsSingle();


            // Resolve works only because InnerDependencyInstaller has already bound Database. This
            // same instance is handed to every use case below that needs storage.
            var database = Container.Resolve<Database>();
            Container.Bind<CheckIfTourDeprecated>().FromInstance(new CheckIfTourDeprecated(database, api)).AsSingle();
            var stringCache = Container.Resolve<ICache<string, string>>();
            // GetTourFiles gets the static DeserializeTourFiles as its parser, not a
            // JsonConverter, because the files are read out of the first element of a JSON array.
            var getTourFilesUseCase = new GetTourFiles(api, stringCache, DeserializeTourFiles);
            Container.Bind<GetTourFiles>().FromInstance(getTourFilesUseCase).AsSingle();
            // This is a TourMetaCache of its own over the shared Database, separate from the
            // ITourMetaCache that InnerDependencyInstaller binds. GetTourMeta, AddTourMetaToCache
            // and ImaginaryDatabase all share this object.
            var tourMetaCache = new Gateways.Cache.TourMetaCache(database);
            var getTourMetaUseCase = new GetTourMeta(api, tourMetaCache);
            Container.Bind<GetTourMeta>().FromInstance(getTourMetaUseCase).AsSingle();
            var addTourMetaToCacheUseCase = new AddTourMetaToCache(tourMetaCache);
            Container.Bind<AddTourMetaToCache>().FromInstance(addTourMetaToCacheUseCase).AsSingle();
            // Both estate lists read through the resolved string cache and decode with a
            // JsonConverter for Estate[].
            Container
                .Bind<GetEstatesList>()
                .FromInstance(new GetEstatesList(api, stringCache, new ProjectDependencyMonoInstaller.JsonConverter<Estate[]>()))
                .AsSingle();
            Container.Bind<GetPortfolioEstatesList>()
                .FromInstance(new GetPortfolioEstatesList(api, stringCache, new ProjectDependencyMonoInstaller.JsonConverter<Estate[]>()))
                .AsSingle();

            // This is a new StringCache over the same Database, a different object from the
            // ICache<string, string> resolved above. Only the two tour lists use it.
            var stringCacheRepository = new Gateways.Cache.StringCache(database);
            Container.Bind<GetToursList>()
                .FromInstance(new GetToursList(api, stringCacheRepository,
                    new ProjectDependencyMonoInstaller.JsonConverter<TourBadge[]>()))
                .AsSingle();
            Container.Bind<GetPortfolioToursList>()
                .FromInstance(new GetPortfolioToursList(api, stringCacheRepository,
                    new ProjectDependencyMonoInstaller.JsonConverter<TourBadge[]>()))
                .AsSingle();

            // GatewaysDependencyInstaller binds these three legacy contracts. The launcher service
            // is a scene component found through the hierarchy.
            var currentMetaRepository = Container.Resolve<ICurrentMetaRepository>();
            var tourLauncherService = Container.Resolve<ITourLauncherService>();
            var tourStateObservableRepository = Container.Resolve<ITourStateObservableRepository>();
            // LaunchTourUseCase gets the hand-built GetTourMeta, so launching reads the same
            // TourMetaCache that AddTourMetaToCache fills.
            Container.Bind<LaunchTourUseCase>()
                .FromInstance(new LaunchTourUseCase(tourLauncherService, tourStateObservableRepository,
                    currentMetaRepository, getTourMetaUseCase, database))
                .AsSingle();
            Container.Bind<StopTourUseCase>()
                .FromInstance(new StopTourUseCase(tourStateObservableRepository, tourLauncherService, currentMetaRepository))
                .AsSingle();

            Container.Bind<LoginUseCase>()
                .FromInstance(new LoginUseCase(api))
                .AsSingle();
            Container.Bind<LogoutUseCase>()
                .FromInstance(new LogoutUseCase(api))
                .AsSingle();

            var textureCache = Container.Resolve<ICache<System.Uri, Texture2D>>();
            Container.Bind<GetPreviewImageUseCase>()
                .FromInstance(new GetPreviewImageUseCase(textureCache))
                .AsSingle();

            var updateInfoRepository = Container.Resolve<IUpdateInfoRepository>();
            Container.Bind<AppUpdateUseCase>()
                .FromInstance(new AppUpdateUseCase(updateInfoRepository))
                .AsSingle();

            var binaryCache = Container.Resolve<ICache<System.Uri, byte[]>>();
            // CacheTourFiles combines the file list, binary cache, Database and meta use cases
            // built above. QueueCacheTourFiles wraps this same instance, so queued and direct
            // caching share one object.
            var cacheTourFilesUseCase = new CacheTourFiles(
                getTourFilesUseCase,
                binaryCache,
                database,
                database,
                getTourMetaUseCase,
                addTourMetaToCacheUseCase);

            Container.Bind<CacheTourFiles>()
                .FromInstance(cacheTourFilesUseCase)
                .AsSingle();
            Container.Bind<QueueCacheTourFiles>()
                .FromInstance(new QueueCacheTourFiles(
                    cacheTourFilesUseCase))
                .AsSingle();

            // The one Database is passed for all three parameters. InnerDependencyInstaller binds
            // it as Database, ITourCacheRecord, ICacheLinker and ICacheDatabase, so it can stand
            // for each of those contracts.
            var deleteTourCacheUseCase = new DeleteTourCache(database, database, database);
            Container.Bind<DeleteTourCache>()
                .FromInstance(deleteTourCacheUseCase)
                .AsSingle();

            // gateways
            var authService = new AuthServiceImpl(api);
            // ImaginaryDatabase sits over the same TourMetaCache and Database. The estate, tour
            // and tour meta repositories below all read through it.
            var imaginaryDatabase = new ImaginaryDatabase(tourMetaCache, database);
            var estatesRepository = new EstatesRepositoryImpl(imaginaryDatabase);
            var hierarchyRepository = new HierarchyRepositoryImpl();
            var serverApi = new ServerApiImpl(api);
            var tourMetaRepository = new TourMetaRepository(imaginaryDatabase);
            // TourPersistenceHandleImpl reuses the binary cache, auth service and GetTourFiles
            // built above, so downloads parse the file list the same way caching does.
            var tourPersistenceHandle = new TourPersistenceHandleImpl(database, binaryCache, authService, getTourFilesUseCase);
            var toursRepository = new ToursRepositoryImpl(imaginaryDatabase);

            // some use cases
            var refreshDataRenameMePleaseUseCase =
                new RefreshDataRenameMePlease(toursRepository, estatesRepository, hierarchyRepository, authService, serverApi);
            Container
                .Bind<RefreshDataRenameMePlease>()
                .FromInstance(refreshDataRenameMePleaseUseCase);

            Container
                .Bind<GetCredentials>()
                .FromInstance(new GetCredentials(authService))
                .AsSingle();
            Container
                .Bind<Login>()
                .FromInstance(new Login(authService, refreshDataRenameMePleaseUseCase))
                .AsSingle();
            // This is kept in a variable because EstateInteractor takes it further down. It is a
            // different class from the LogoutUseCase bound above.
            var logoutUseCase = new Logout(authService, hierarchyRepository, toursRepository);
            Container
                .Bind<Logout>()
                .FromInstance(logoutUseCase)
                .AsSingle();
            // This one GetTourBadgeChanges instance goes to ActualDownloading and to the download
            // manager, settings and tour interactors, so all of them hold the same object.
            var getTourBadgeChanges = new GetTourBadgeChanges(hierarchyRepository, toursRepository);
            Container
                .Bind<GetTourBadgeChanges>()
                .FromInstance(getTourBadgeChanges)
                .AsSingle();
            var cancelTourDownloading = new CancelTourDownloading(toursRepository);
            Container
                .Bind<CancelTourDownloading>()
                .FromInstance(cancelTourDownloading)
                .AsSingle();
            // As with DeleteTourCache, the single Database fills all three storage parameters.
            var deleteTourUseCase = new DeleteTour(toursRepository, database, database, database);
            Container
                .Bind<DeleteTour>()
                .FromInstance(deleteTourUseCase)
                .AsSingle();


            var scheduleSystem = new ScheduleSystemImpl();
            // The order matters here. ActualDownloading needs the repositories and
            // GetTourBadgeChanges, and DownloadTour needs both ActualDownloading and DeleteTour,
            // so all of these are created first.
            var actialDownloading = new ActualDownloading(tourPersistenceHandle, serverApi, tourMetaRepository, toursRepository, getTourBadgeChanges);
            var downloadTourUseCase = new DownloadTour(scheduleSystem, toursRepository, actialDownloading, deleteTourUseCase);
            Container
                .Bind<DownloadTour>()
                .FromInstance(downloadTourUseCase)
                .AsSingle();

            var getPortfolioEstates = new GetPortfolioEstates(estatesRepository, hierarchyRepository);
            Container
                .Bind<GetPortfolioEstates>()
                .FromInstance(getPortfolioEstates)
                .AsSingle();
            var getUserEstates = new GetUserEstates(estatesRepository, hierarchyRepository);
            Container
                .Bind<GetUserEstates>()
                .FromInstance(getUserEstates)
                .AsSingle();
            var getToursOfEstate = new GetToursOfEstate(toursRepository, hierarchyRepository);
            Container
                .Bind<GetToursOfEstate>()
                .FromInstance(getToursOfEstate)
                .AsSingle();

            // DownloadManagerInteractor and TourInteractor receive the same download, cancel and
            // delete instances, so work started from either screen goes through the same use case
            // objects.
            var downloadManagerInteractor = new DownloadManagerInteractor(downloadTourUseCase, cancelTourDownloading, deleteTourUseCase, getTourBadgeChanges);
            Container
                .Bind<IDownloadManagerInteractor>()
                .FromInstance(downloadManagerInteractor)
                .AsSingle();
            var settingsInteractor = new SettingsInteractor(getTourBadgeChanges);
            Container
                .Bind<ISettingsInteractor>()
                .FromInstance(settingsInteractor)
                .AsSingle();
            // The settings screen's own interactor, which saves the settings to the configuration;
            // its use case tells the overlays of a change.
            var settingsUseCase = new UiKit.Settings.SettingsUseCase();
            // BindInstance exposes the same SettingsUseCase that the interactor below wraps, so
            // anything injected with SettingsUseCase shares that object.
            Container.BindInstance(settingsUseCase);
            Container
                .Bind<UiKit.Settings.ISettingsInteractor>()
                .FromInstance(new UiKit.Settings.SettingsInteractor(settingsUseCase))
                .AsSingle();
            // ViewProviderDependencyInstaller resolves these interactor interfaces to build its
            // presenters, so it must install after this installer.
            var estateInteractor = new EstateInteractor(getUserEstates, getPortfolioEstates, refreshDataRenameMePleaseUseCase, logoutUseCase);
            Container
                .Bind<IEstateInteractor>()
                .FromInstance(estateInteractor)
                .AsSingle();
            var tourInteractor = new TourInteractor(getUserEstates, getToursOfEstate, getTourBadgeChanges, deleteTourUseCase, downloadTourUseCase, cancelTourDownloading);
            Container
                .Bind<ITourInteractor>()
                .FromInstance(tourInteractor)
                .AsSingle();
            var blockInteractor = new BlockInteractor(deleteTourUseCase);
            Container
                .Bind<IBlockInteractor>()
                .FromInstance(blockInteractor)
                .AsSingle();

            // The launched tour's overlays and the actions their clicks run: the launcher hands both
            // to their controllers, the views that MonitorSpaceRouter.ToPlay shows present them.
            Container.Bind<ExecuteActionUseCase>().AsSingle();
            // Bindings without FromInstance let Zenject construct the type on first request. It
            // fills the constructor from the container, including the instances bound above.
            Container.Bind<GetLaunchedTour>().AsSingle();
            Container.Bind<DollhouseUseCase>().AsSingle();
            Container.Bind<TourPointUseCase>().AsSingle();
            Container.Bind<IChangeModeInteractor>().To<App.Ui.Action.ChangeModeInteractor>().AsSingle();
            Container.Bind<IOverlayInteractor>().To<OverlayInteractor>().AsSingle();
            Container.Bind<IOverlayTooltipUIInteractor>().To<OverlayTooltipUIInteractor>().AsSingle();
            Container.Bind<IOverlayTooltipWorldInteractor>().To<OverlayTooltipWorldInteractor>().AsSingle();
            Container.Bind<IToggleOverlayInteractor>().To<ToggleOverlayInteractor>().AsSingle();
            Container.Bind<IActionPopupInteractor>().To<ActionPopupInteractor>().AsSingle();
            Container.Bind<IActionVideoInteractor>().To<ActionVideoInteractor>().AsSingle();
            Container.Bind<IActionSoundInteractor>().To<ActionSoundInteractor>().AsSingle();
            Container.Bind<IActionTourInteractor>().To<ActionTourInteractor>().AsSingle();
            // These two work through their subscriptions alone.
            Container.Bind<IActionHrefInteractor>().To<ActionHrefInteractor>().AsSingle().NonLazy();
            // As on the line above, NonLazy has Zenject create this interactor when the container
            // starts rather than on first request.
            Container.Bind<IActionGotoInteractor>().To<ActionGotoInteractor>().AsSingle().NonLazy();

            // This is called last, during install, on the hand-built TourInteractor, after every
            // use case it depends on exists.
            tourInteractor.RestoreDownloadingTours();
        }

        /// <summary>
        /// Reads only the first element of the top-level JSON array and turns each entry of its
        /// "files" array into a TourFile, in array order. For [{"files":[a,b]},{"files":[c]}] it
        /// returns a and b, and c is ignored. Malformed JSON makes JArray.Parse throw.
        /// </summary>
        private static IEnumerable<TourFile> DeserializeTourFiles(string raw)
        {
            var jArray = JArray.Parse(raw);
            // An empty array gives a null First, and a missing "files" key gives null here. Both
            // end in a NullReferenceException, not an empty result.
            var files = jArray.First["files"] as JArray;
            var tourFiles = new List<TourFile>();
            foreach (var jToken in files)
            {
                var tourFile = jToken.ToObject<TourFile>();
                tourFiles.Add(tourFile);
            }
            return tourFiles;
        }
    }
}
