/*
 * Builds the application's object graph by hand when Zenject calls InstallBindings. It loads
 * localization and configuration, migrates and opens the cache database, then constructs caches,
 * repositories, use cases and UI interactors, and registers most of them in the container as
 * ready-made instances. Objects are created in dependency order, and one instance of each shared
 * piece is passed to every consumer, so they all see the same state. The shared pieces include the
 * database, the tours repository, the launcher with its launch status holder, and the badge-change
 * and delete-tour use cases. The last step restores downloads through the folder interactor. Any
 * exception along the way is logged, and the application is asked to quit with exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Gateways;
using App.Gateways.TourLauncher;
using App.Presentation;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Contracts.Legacy;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.ActionCases;
using Domain.UseCases.AuthCases;
using Domain.UseCases.CachingCases;
using Domain.UseCases.CoreCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using SharedGateways;
using SharedGateways.Cache;
using SharedGateways.Core;
using SharedGateways.Database;
using SharedGateways.Migrator;
using SharedGateways.TourLaunch;
using UiKit.BadgesComponents;
using UiKit.Block;
using UiKit.Action;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.Action.Video;
using UiKit.Action.ToggleOverlay;

using UiKit.Loading;
using UiKit.Minimap;
using UiKit.DownloadManager;
using UiKit.Overlay;
using UiKit.Settings;
using UiKit.OpenDownloadManager;
using UiKit.Fade;
using UiKit.TabEstates;
using UiKit.Toast;
using UiKit.Highlighting;
using UiKit.WorldHighlighting;
using UiKit.ControlPlayer;
using UiKit.Folder;
using UiKit.Auth;
using UiKit.CamBox;
using UiKit.LaunchById;
using UiKit.Logout;
using UiKit.Reticle;
using UiKit.MinimapMarker;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UnityEngine;
using Zenject;

#pragma warning disable 618

namespace CompositionRoot
{
    /// <summary>
    /// Zenject runs InstallBindings on this MonoInstaller. The serialized scene references below
    /// are assigned in the Unity inspector and handed straight to the launcher, the rig presenters
    /// and the buttons-bar interactor.
    /// </summary>
    public class ProjectDiInstaller : MonoInstaller
    {
        /// <summary>
        /// The tour root and the two per-eye parents are passed unchanged to
        /// CacheSupportTourLauncher and are used nowhere else.
        /// </summary>
        [SerializeField] Transform rootTranfsormForTour;
        [SerializeField] Transform leftEyeTranfsormForParenting;
        [SerializeField] Transform rightEyeTranfsormForParenting;
        /// <summary>
        /// ultUi and manman are each bound as single instances near the end, and both are also
        /// given directly to the buttons-bar interactor.
        /// </summary>
        [SerializeField] UltimateUiController ultUi;
        [SerializeField] ManipulatingManager manman;
        /// <summary>
        /// vrRig and tvRig go only to the two rig presenters built during installation;
        /// tvRigPresenter receives both.
        /// </summary>
        [SerializeField] VrRig vrRig;
        [SerializeField] TvRig tvRig;

        /// <summary>
        /// ServerApiImpl receives this value together with Application.version and ApiVersion.
        /// </summary>
        private const string ApiClientType = "windowsplayer";
        private const string ApiVersion = "2.0";
        /// <summary>
        /// This is a frame-rate floor: a configured value at or below it leaves Unity's target
        /// frame rate untouched.
        /// </summary>
        private const int MinimalFrameRate = 30;

        
        public override void InstallBindings()
        {
            // The whole installation is one try block. A failure at any step skips every later
            // binding and goes to the catch at the end.
            try
            {
                // Init and Load come first because every later step reads its settings through
                // Configuration.Value.
                Localization.Init();
                Configuration.Load(
                    new JsonConverter<Dictionary<Cfg, object>>(),
                    new JsonSerializer()
                );

                // Any exception, whether from reading the language setting or from loading that
                // language, falls back to the default localization instead of aborting the
                // installation.
                try
                {
                    Localization.Load(
                        Configuration.Value<string>(Cfg.Language)
                    );
                }
                catch (Exception)
                {
                    Localization.LoadDefault();
                }

                // For example, a configured FrameRate of 60 sets targetFrameRate to 60. A value of
                // 30 or 25 fails the strict comparison, so the engine default stays.
                if (Configuration.Value<int>(Cfg.FrameRate) > MinimalFrameRate)
                {
                    Application.targetFrameRate = Configuration.Value<int>(Cfg.FrameRate);
                }

                // This runs before the database object is created and opened, so whatever it
                // changes is already in place at the open.
                CacheMigrator.Execute();
                var database = new Database();
                // The trailing slash marks the cache path as a folder: under System.Uri rules, a
                // relative path resolved against it lands inside that folder instead of replacing
                // its last segment. A path that is not absolute throws here and ends in the outer
                // catch.
                database.Open(new Uri($"{AppPath.Cache}/", UriKind.Absolute));

                // One opened database answers requests for all four types. The same object is also
                // passed directly to the caches, DeleteTour and the persistence handle below.
                Container
                    .Bind(
                        typeof(Database),
                        typeof(ITourCacheRecord),
                        typeof(ICacheLinker),
                        typeof(ICacheDatabase)
                    )
                    .FromInstance(database)
                    .AsCached();

                #region Caches
                
                // All four caches share the one database; the texture, binary and string caches
                // later feed the asset accessor used by the launcher.
                var textureCache = new TextureCache(database);
                var stringCache = new StringCache(database);
                var tourMetaCache = new TourMetaCache(database);
                var byteCache = new BinaryCache(database);
                
                #region GetPreviewImageUseCase stuff

                var getPreviewImageUseCase = new GetPreviewImageUseCase(textureCache);
                
                // PreviewSource receives the use case's ExecuteAsync as a delegate, so every
                // preview request it makes runs through the same GetPreviewImageUseCase that is
                // bound next.
                var previewSource = new PreviewSource(getPreviewImageUseCase.ExecuteAsync);
        
                Container
                    .Bind<PreviewSource>()
                    .FromInstance(previewSource)
                    .AsSingle();

                Container
                    .Bind<GetPreviewImageUseCase>()
                    .FromInstance(getPreviewImageUseCase)
                    .AsSingle();

                #endregion

                #endregion
                #region object IToursRepository
                
                // ImaginaryDatabase wraps the tour meta cache and the database. The estate, tour
                // meta and tours repositories built from it all share this one instance.
                var imaginaryDatabase = new ImaginaryDatabase(tourMetaCache, database);
                
                IEstateRepository estateRepo = new EstatesRepositoryImpl(imaginaryDatabase);
                IHierarchyRepository hierarchyRepo = new HierarchyRepositoryImpl();
                // The server URL and the replaceLangTo language are read from configuration. The
                // client type and API version come from the constants above, and
                // Application.version is the player's build version.
                IServerApi serverApi = new ServerApiImpl(
                    Configuration.Value<string>(Cfg.ServerUrl),
                    ApiClientType, 
                    Application.version, 
                    ApiVersion,
                    replaceLangTo:Configuration.Value<string>(Cfg.Language)
                );
                ITourMetaRepository tourMetaRepo = new TourMetaRepository(imaginaryDatabase);
                // This handle persists tour data through the database and the binary cache; only
                // ActualDownloading receives it.
                ITourPersistenceHandle tourPersistenceHandle = new TourPersistenceHandleImpl(database, byteCache);
                // The refresh, logout, badge, cancel, delete, download and estate-tours use cases
                // all receive this one tours repository, so they share one view of tours.
                IToursRepository toursRepo = new ToursRepositoryImpl(imaginaryDatabase);
                #region ICredentialsRepository

                // All of these share this single credentials repository, either directly or
                // through GetCredentials: login, logout, refresh, user estates, downloading and
                // launching.
                ICredentialsRepository credentialsRepository = new CredentialsRepositoryImpl();

                // ActualDownloading and the auth and logout interactors receive this
                // GetCredentials instance. The container binding below receives a separate
                // GetCredentials over the same repository.
                var getCredentials = new GetCredentials(credentialsRepository);

                var updateData = new RefreshDataRenameMePlease(
                    toursRepo,
                    estateRepo,
                    hierarchyRepo,
                    serverApi,
                    credentialsRepository
                );

                // FolderInteractor and TabEstatesInteractor receive this same instance directly
                // rather than resolving it from the container.
                Container
                    .Bind<RefreshDataRenameMePlease>()
                    .FromInstance(updateData);


                Container
                    .Bind<GetCredentials>()
                    .FromInstance(new GetCredentials(credentialsRepository))
                    .AsSingle();

                // Login gets the server API and the shared credentials repository. AuthInteractor
                // later wraps this same instance.
                var login = new Login(serverApi, credentialsRepository);

                Container
                    .Bind<Login>()
                    .FromInstance(login)
                    .AsSingle();

                // Logout gets the credentials, hierarchy and tours repositories. Both
                // FolderInteractor and LogoutInteractor receive this instance.
                var logout = new Logout(credentialsRepository, hierarchyRepo, toursRepo);
                Container
                    .Bind<Logout>()
                    .FromInstance(logout)
                    .AsSingle();


                #endregion
                #region GetTourBadgeChanges

                // This badge tracker is shared: ActualDownloading and the download-manager,
                // open-download-manager and folder interactors all get this one instance.
                var getTourBadgeChanges = new GetTourBadgeChanges(hierarchyRepo, toursRepo);

                Container.
                    Bind<GetTourBadgeChanges>()
                    .FromInstance(getTourBadgeChanges)
                    .AsSingle();

                #endregion
                #region CancelTourDownloading
                
                // CancelTourDownloading works on the shared tours repository and is reused by the
                // download-manager and folder interactors.
                var cancelTourDownloading = new CancelTourDownloading(toursRepo);
                
                Container.
                    Bind<CancelTourDownloading>()
                    .FromInstance(cancelTourDownloading)
                    .AsSingle();
                
                #endregion
                #region DeleteTour task

                // The database is passed three times, so all three of these dependencies are the
                // same opened database object. DownloadTour, FolderInteractor, BlockInteractor and
                // the download-manager interactor reuse this DeleteTour.
                var deleteTourTask = new DeleteTour(
                    toursRepo,
                    database,
                    database,
                    database
                );
                
                Container.
                    Bind<DeleteTour>()
                    .FromInstance(deleteTourTask)
                    .AsSingle();
                
                #endregion
                #region DownloadTour

                // Only DownloadTour receives this schedule system.
                IScheduleSystem scheduleSystem = new ScheduleSystemImpl();

                // ActualDownloading combines persistence, the server API, the meta and tours
                // repositories, badge changes and credentials.
                var actualDownloading = new ActualDownloading(
                    tourPersistenceHandle,
                    serverApi,
                    tourMetaRepo,
                    toursRepo,
                    getTourBadgeChanges,
                    getCredentials
                );
                
                // DownloadTour wraps the actual download with the schedule system and the shared
                // DeleteTour, and the download-manager and folder interactors reuse it.
                var downloadTourTask = new DownloadTour(
                    scheduleSystem,
                    toursRepo,
                    actualDownloading,
                    deleteTourTask
                );

                Container
                    .Bind<DownloadTour>()
                    .FromInstance(downloadTourTask)
                    .AsSingle();

                #endregion
                #region GetPortfolioEstates

                var getPortfolioEstates = new GetPortfolioEstates(
                    estateRepo,
                    hierarchyRepo
                );

                Container
                    .Bind<GetPortfolioEstates>()
                    .FromInstance(getPortfolioEstates)
                    .AsSingle();

                #endregion

                #region GetUserEstatesFromDb

                var getUserEstatesFromDb = new GetUserEstates(
                    estateRepo,
                    hierarchyRepo,
                    credentialsRepository
                );

                Container
                    .Bind<GetUserEstates>()
                    .FromInstance(getUserEstatesFromDb)
                    .AsSingle();

                #endregion

                #region GetToursOfEstate

                // GetToursOfEstate reads through the shared tours and hierarchy repositories and
                // is passed on to FolderInteractor.
                var getToursOfEstate = new GetToursOfEstate(
                    toursRepo,
                    hierarchyRepo
                );

                Container
                    .Bind<GetToursOfEstate>()
                    .FromInstance(getToursOfEstate)
                    .AsSingle();

                // One accessor over the texture, binary and string caches is both bound and given
                // to the tour launcher, so launched tours read assets from the same caches.
                var implAccessor = new CacheSupportAssetAccessor(
                    textureCache,
                    byteCache,
                    stringCache
                );

                Container
                    .Bind<CacheSupportAssetAccessor>()
                    .FromInstance(implAccessor)
                    .AsSingle();

                // Tool

                var hasHeadsetRepository = new HasHeadsetRepository();
                // Only the launcher receives this value.
                const float RenderScaleWhenVrEnabled = 40f;
                // overlayController and actionController are shared. The launcher gets both,
                // OverlayInteractor gets the overlay controller, and every action interactor
                // reaches the action controller through executeActionUseCase.
                var overlayController = new OverlayController();
                var actionController = new ActionController();
                var executeActionUseCase = new ExecuteActionUseCase(actionController);
                // hasHeadsetRepository.Has is passed as a delegate, so the launcher queries
                // headset presence whenever it calls it instead of receiving a fixed value.
                var launcher = new CacheSupportTourLauncher(
                    implAccessor,
                    rootTranfsormForTour,
                    leftEyeTranfsormForParenting,
                    rightEyeTranfsormForParenting,
                    RenderScaleWhenVrEnabled,
                    hasHeadsetRepository.Has,
                    overlayController,
                    actionController
                );
                // This one status holder links launching, querying and stopping: LaunchTour,
                // GetLaunchedTour and StopLaunchedTour all receive it.
                var launchStatusHolder = new TourLaunchStatusHolder();
                // LaunchTour combines the launcher, tour metadata, the status holder, the server
                // API and credentials.
                var launchTour = new LaunchTour(
                    launcher,
                    tourMetaRepo,
                    launchStatusHolder,
                    serverApi,
                    credentialsRepository
                );

                // BindInstance registers launchTour under its own concrete type, as with the two
                // launch-related bindings that follow.
                Container
                    .BindInstance(launchTour)
                    .AsSingle();

                #region GetLaunchedTour logic

                // The rig presenters and the toast, minimap, marker, control-player, cam-box,
                // overlay, tooltip and action interactors all receive this getLaunchedTour.
                var getLaunchedTour = new GetLaunchedTour(
                    launchStatusHolder
                );
                
                Container
                    .BindInstance(getLaunchedTour)
                    .AsSingle();

                #endregion
                #region StopLaunchedTour logic

                // StopLaunchedTour receives the same launcher and status holder as LaunchTour, so
                // both operate on the same launcher and the same status.
                var stopLaunchedTask = new StopLaunchedTour(
                    launcher,
                    launchStatusHolder
                );
                
                Container
                    .BindInstance(stopLaunchedTask)
                    .AsSingle();
                
                #endregion

                // One DisplayModeRepository backs both display-mode use cases. ChangeDisplayMode
                // also receives the headset repository.
                var displayModeRepository = new DisplayModeRepository();
                var getDisplayMode = new App.Domain.UseCases.GetDisplayMode(displayModeRepository);
                var changeDisplayMode = new App.Domain.UseCases.ChangeDisplayMode(hasHeadsetRepository, displayModeRepository);
                
                Container
                    .Bind<App.Domain.UseCases.ChangeDisplayMode>()
                    .FromInstance(changeDisplayMode)
                    .AsSingle();
                
                Container
                    .Bind<App.Domain.UseCases.GetDisplayMode>()
                    .FromInstance(getDisplayMode)
                    .AsSingle();

                #region DI RIG hack thing

                // Both presenters are constructed and then dropped. The installer keeps no
                // reference to them, binds neither, and calls nothing else on them.
                new TvRigPresenter(getDisplayMode, getLaunchedTour, tvRig, vrRig);
  
                new VrRigPresenter(vrRig, getDisplayMode, getLaunchedTour);
          
                #endregion

                #endregion
                #endregion
                #region Singleton (Divyni) UseCases
                // Use case is an easy layer from domain level, in unity terms it's a dependency to local machine e.g. DataBase object lives stand alone
                
                // UiKit
                // It may exists even before open/down of tour at all, thus it Independent
                IDownloadManagerInteractor downloadManagerInteractor = 
                    new DownloadManagerInteractor(
                        downloadTourTask, 
                        cancelTourDownloading, 
                        deleteTourTask,
                        getTourBadgeChanges
                );

                // NonLazy makes Zenject resolve this binding when the container starts rather than
                // on first request. The other NonLazy interactor bindings below behave the same
                // way.
                Container
                    .Bind<IDownloadManagerInteractor>()
                    .FromInstance(downloadManagerInteractor)
                    .AsSingle()
                    .NonLazy();
                
                // The settings interactor and OverlayInteractor share this settingsUseCase.
                var settingsUseCase = new SettingsUseCase();
                ISettingsInteractor settingsInteractor = new SettingsInteractor(
                    settingsUseCase
                );

                Container
                    .Bind<ISettingsInteractor>()
                    .FromInstance(settingsInteractor)
                    .AsSingle()
                    .NonLazy();
                
                // The open-download-manager interactor only receives the shared badge tracker.
                IOpenDownloadManagerInteractor openDownloadManagerInteractor = new OpenDownloadManagerInteractor(
                    getTourBadgeChanges
                );

                Container
                    .Bind<IOpenDownloadManagerInteractor>()
                    .FromInstance(openDownloadManagerInteractor)
                    .AsSingle()
                    .NonLazy();
                
                #region FolderInteractor object and bind

                // FolderInteractor and TabEstatesInteractor share this TabEstatesUseCase instance,
                // so both work on the same object.
                var tabEstatesUseCase = new TabEstatesUseCase(increaseFolderLayer:true);

                // FolderInteractor takes the widest set of use cases here: user and portfolio
                // estates, refresh, logout, tours of an estate, badges, delete, download and
                // cancel. It is also kept in a local because RestoreDownloadingTours is called on
                // it at the end.
                IFolderInteractor folderInteractor = new FolderInteractor(
                    getUserEstatesFromDb, 
                    getPortfolioEstates, 
                    updateData,
                    logout,
                    tabEstatesUseCase,
                    getToursOfEstate,
                    getTourBadgeChanges,
                    deleteTourTask,
                    downloadTourTask,
                    cancelTourDownloading
                );

                Container
                    .Bind<IFolderInteractor>()
                    .FromInstance(folderInteractor)
                    .AsSingle()
                    .NonLazy();

                // BlockInteractor receives the same shared DeleteTour.
                IBlockInteractor blockInteractor = new BlockInteractor(deleteTourTask);

                Container
                    .Bind<IBlockInteractor>()
                    .FromInstance(blockInteractor)
                    .AsSingle()
                    .NonLazy();

                // TabEstatesInteractor gets the same refresh use case and tab use case as
                // FolderInteractor.
                ITabEstatesInteractor tabEstatesInteractor = new TabEstatesInteractor(
                    updateData,
                    tabEstatesUseCase);

                Container
                    .Bind<ITabEstatesInteractor>()
                    .FromInstance(tabEstatesInteractor)
                    .AsSingle()
                    .NonLazy();

                // The tour-ID extractor is created inline and held only by this interactor.
                ILaunchByIdInteractor launchByIdInteractor =
                    new LaunchByIdInteractor(
                        new TourIdRegexExtractor()
                    );

                Container
                    .Bind<ILaunchByIdInteractor>()
                    .FromInstance(launchByIdInteractor)
                    .AsSingle()
                    .NonLazy();

                // The auth and logout interactors both take the first GetCredentials instance, the
                // one also given to ActualDownloading.
                IAuthInteractor authInteractor = new AuthInteractor(
                    login,
                    getCredentials
                );

                Container
                    .Bind<IAuthInteractor>()
                    .FromInstance(authInteractor)
                    .AsSingle()
                    .NonLazy();
                ILogoutInteractor logoutInteractor = new LogoutInteractor(
                    logout,
                    getCredentials
                );

                Container
                    .Bind<ILogoutInteractor>()
                    .FromInstance(logoutInteractor)
                    .AsSingle()
                    .NonLazy();

                // The toast interactor's use case is created inline over getLaunchedTour.
                IToastInteractor toastInteractor = new ToastInteractor(
                    new ToastTourUseCase(getLaunchedTour)
                );

                Container
                    .Bind<IToastInteractor>()
                    .FromInstance(toastInteractor)
                    .AsSingle()
                    .NonLazy();

                // LoadingInteractor is built over the shared launcher.
                ILoadingInteractor loadingInteractor = new LoadingInteractor(launcher);

                Container
                    .Bind<ILoadingInteractor>()
                    .FromInstance(loadingInteractor)
                    .AsSingle()
                    .NonLazy();

                // The minimap use cases are created inline, and the image type starts at
                // MinimapImageType.Default.
                IMinimapInteractor minimapInteractor = new MinimapInteractor(
                    new MinimapUseCase(
                        getLaunchedTour,
                        new MinimapImageTypeUseCase(MinimapImageType.Default),
                        new MinimapFloorUseCase(),
                        new MinimapTextureUriUseCase()
                    )
                );

                Container
                    .Bind<IMinimapInteractor>()
                    .FromInstance(minimapInteractor)
                    .AsSingle()
                    .NonLazy();

                // All three marker use cases read the launched tour; the rotation use case is the
                // desktop variant.
                MinimapMarkerPositionUseCase minimapMarkerPositionUseCase = new MinimapMarkerPositionUseCase(
                    getLaunchedTour
                );

                App.Ui.MinimapMarker.MinimapMarkerRotationDesktopUseCase minimapMarkerRotationDesktopUseCase = new App.Ui.MinimapMarker.MinimapMarkerRotationDesktopUseCase(
                    getLaunchedTour
                );

                IMinimapMarkerInteractor minimapMarkerInteractor = new MinimapMarkerInteractor(
                    new MinimapMarkerClickUseCase(
                        getLaunchedTour
                    ),
                    minimapMarkerPositionUseCase,
                    minimapMarkerRotationDesktopUseCase
                );

                // Without NonLazy, this binding is resolved only on first request, unlike the
                // minimap interactor above.
                Container
                    .Bind<IMinimapMarkerInteractor>()
                    .FromInstance(minimapMarkerInteractor)
                    .AsSingle();

                // The control-player interactor's use case is created inline over getLaunchedTour.
                IControlPlayerInteractor controlPlayerInteractor = new ControlPlayerInteractor(
                    new ControlPlayerUseCase(
                        getLaunchedTour
                    )
                );

                Container
                    .Bind<IControlPlayerInteractor>()
                    .FromInstance(controlPlayerInteractor)
                    .AsSingle()
                    .NonLazy();

                // Zenject creates FadeInteractor itself, filling its constructor from the
                // container, and AsSingle keeps one instance. The reticle and highlighting
                // bindings below work the same way.
                Container
                    .Bind<IFadeInteractor>()
                    .To<FadeInteractor>()
                    .AsSingle();

                // The update check is nested in three layers: the repository reads through the
                // server API, the use case wraps the repository, and the interactor wraps the use
                // case.
                App.Ui.Update.IUpdateInteractor updateInteractor = new App.Ui.Update.UpdateInteractor(
                    new AppUpdateUseCase(
                        new UpdateInfoRepository(
                            serverApi
                        )
                    )
                );
                
                Container
                    .Bind<App.Ui.Update.IUpdateInteractor>()
                    .FromInstance(updateInteractor)
                    .AsSingle();

                // CamBoxInteractor only receives getLaunchedTour.
                ICamBoxInteractor camBoxInteractor = new CamBoxInteractor(
                    getLaunchedTour
                );

                Container
                    .Bind<ICamBoxInteractor>()
                    .FromInstance(camBoxInteractor)
                    .AsSingle()
                    .NonLazy();

                // hasHeadsetUseCase shares hasHeadsetRepository with the launcher and
                // ChangeDisplayMode.
                var hasHeadsetUseCase = new App.Ui.UseCases.HasHeadsetUseCase(hasHeadsetRepository);
                // The buttons-bar interactor gets the two serialized scene objects directly, along
                // with the headset and display-mode use cases.
                App.Ui.ButtonsBar.IButtonsBarInteractor buttonsBarInteractor = new App.Ui.ButtonsBar.ButtonsBarInteractor(
                    manman,
                    ultUi,
                    hasHeadsetUseCase,
                    getDisplayMode
                );
                
                Container
                    .Bind<App.Ui.ButtonsBar.IButtonsBarInteractor>()
                    .FromInstance(buttonsBarInteractor)
                    .AsSingle();

                // OverlayInteractor gets the same overlayController passed to the launcher, plus
                // the shared settings and action use cases.
                IOverlayInteractor overlayInteractor = new OverlayInteractor(
                    overlayController,
                    new DollhouseUseCase(
                        getLaunchedTour
                    ),
                    settingsUseCase,
                    executeActionUseCase
                );

                Container
                    .Bind<IOverlayInteractor>()
                    .FromInstance(overlayInteractor)
                    .AsSingle();

                // Both tooltip interactors are created inline over getLaunchedTour.
                Container
                    .Bind<IOverlayTooltipUIInteractor>()
                    .FromInstance(
                        new OverlayTooltipUIInteractor(
                            getLaunchedTour
                        )
                    )
                    .AsSingle();

                Container
                    .Bind<IOverlayTooltipWorldInteractor>()
                    .FromInstance(
                        new OverlayTooltipWorldInteractor(
                            getLaunchedTour
                        )
                    )
                    .AsSingle();

                Container
                    .Bind<IReticleInteractor>()
                    .To<ReticleInteractor>()
                    .AsSingle();

                Container
                    .Bind<IHighlightingInteractor>()
                    .To<HighlightingInteractor>()
                    .AsSingle();

                Container
                    .Bind<IWorldHighlightingInteractor>()
                    .To<WorldHighlightingInteractor>()
                    .AsSingle();
                
                // Tour

                Container
                    .Bind<IChangeModeInteractor>()
                    .FromInstance(new App.Ui.Action.ChangeModeInteractor(getDisplayMode))
                    .AsSingle();
                
                // TourPointUseCase is bound under its concrete type.
                Container
                    .Bind<TourPointUseCase>()
                    .FromInstance(new TourPointUseCase(getLaunchedTour))
                    .AsSingle();

                var actionHrefInteractor = new ActionHrefInteractor(executeActionUseCase);
                var actionGotoInteractor = new ActionGotoInteractor(executeActionUseCase, getLaunchedTour);

                // Every action interactor goes through executeActionUseCase, which wraps the
                // actionController given to the launcher. ActionTourInteractor also gets
                // StopLaunchedTour.
                Container
                    .Bind<IActionTourInteractor>()
                    .FromInstance(new ActionTourInteractor(executeActionUseCase, stopLaunchedTask, getLaunchedTour))
                    .AsSingle();

                Container
                    .Bind<IActionPopupInteractor>()
                    .FromInstance(new ActionPopupInteractor(executeActionUseCase))
                    .AsSingle();

                Container
                    .Bind<IActionSoundInteractor>()
                    .FromInstance(new ActionSoundInteractor(executeActionUseCase, getLaunchedTour))
                    .AsSingle();

                // The video interactor also reads from the binary cache.
                Container
                    .Bind<IActionVideoInteractor>()
                    .FromInstance(new ActionVideoInteractor(executeActionUseCase, getLaunchedTour, byteCache))
                    .AsSingle();

                Container
                    .Bind<IToggleOverlayInteractor>()
                    .FromInstance(new ToggleOverlayInteractor(executeActionUseCase))
                    .AsSingle();

                // NoticeInteractor combines the display mode with the shared action use case.
                Container
                    .Bind<App.Ui.Notice.INoticeInteractor>()
                    .FromInstance(new App.Ui.Notice.NoticeInteractor(getDisplayMode, executeActionUseCase))
                    .AsSingle();
                
                #region SharedGatewaysRelatedUiKitRelatedInteractors hack interactors

                // The two serialized scene objects are exposed as single instances so that
                // container-built objects can inject them.
                Container
                    .Bind<UltimateUiController>()
                    .FromInstance(ultUi)
                    .AsSingle();

                Container
                    .Bind<ManipulatingManager>()
                    .FromInstance(manman)
                    .AsSingle();

                #endregion

                #endregion
                #endregion

                // This runs last, after the whole graph exists and every binding is registered. An
                // exception here is handled by the same catch as any earlier failure.
                folderInteractor.RestoreDownloadingTours();
                
            }
            catch (Exception e)
            {
                // Any exception from any step lands here. Both the message and the exception are
                // logged, then Application.Quit(1) requests exit code 1, which the Unity editor
                // ignores, so bindings made before the failure remain and later ones are missing.
                Debug.LogError("Something went wrong while bindings installation");
                Debug.LogException(e);
                Application.Quit(1);
            }
        }
    }
}
