using System;
using System.IO;
using System.Linq;
using App.Di;
using App.Gateways;
using App.Gateways.Cache;
using App.Gateways.Database;
using App.Gateways.Server;
using App.Gateways.TourFilesRepositories;
using Domain.Contracts.Legacy;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Api;
using Domain.UseCases.Authorization;
using Domain.UseCases.AuthCases;
using Domain.UseCases.CachingCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using Stubs.Server;
using UnityEngine;
using Xunit;
using Zenject;

namespace App.Tests
{
    /// <summary>
    /// A fresh start of the program's gateway chain, built as its installers build it (config by
    /// ProjectDependencyMonoInstaller, cache and database as InnerDependencyInstaller, the rest as
    /// DomainDependencyInstaller), against the server stand-in on a copy of its data.
    /// </summary>
    public sealed class GatewayChain : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "tours-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter serverLog = new StringWriter();
        public readonly TourServer Server;
        public readonly Database Database = new Database();
        public readonly BinaryCache Files;
        public readonly Api Api;
        public readonly AuthServiceImpl Auth;
        public readonly HierarchyRepositoryImpl Hierarchy = new HierarchyRepositoryImpl();
        public readonly RefreshDataRenameMePlease Refresh;
        public readonly LoginUseCase SignIn;
        public readonly Login Login;
        public readonly Logout Logout;
        public readonly GetUserEstates UserEstates;
        public readonly CancelTourDownloading Cancel;
        public readonly DeleteTour Delete;
        public readonly DownloadTour Download;
        public readonly IUpdateInfoRepository UpdateInfo;

        public GatewayChain()
        {
            TestEnvironment.Fresh();
            foreach (var file in Directory.GetFiles(TourServer.DefaultDataDir, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(Data, Path.GetRelativePath(TourServer.DefaultDataDir, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Server = new TourServer(0, Data) { Log = TextWriter.Synchronized(serverLog) };
            Server.Start();
            Directory.CreateDirectory(TestEnvironment.AppFolder);
            File.WriteAllText(AppPath.ConfigPath, $"{{\"ApiDomain\": \"{Server.ApiUrl}\", \"AppDomain\": \"{Server.BaseUrl}\", \"Lang\": \"en\"}}");
            var go = new GameObject("context");
            go.SetActive(false);
            var installer = go.AddComponent<ProjectDependencyMonoInstaller>();
            var context = go.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[] { installer };
            context.Run();

            // CacheMigrator.Execute(), which is internal.
            typeof(Database).Assembly.GetType("App.Gateways.Migrator.CacheMigrator").GetMethod("Execute").Invoke(null, null);
            Database.Open(new Uri(AppPath.Cache, UriKind.Absolute));
            Files = new BinaryCache(Database);

            Api = new Api(Cfg.AppDomain.Value<string>(), Cfg.ApiDomain.Value<string>(), "windowsplayer", Application.version, "2.0",
                Cfg.Lang.Value<string>(), new ProjectDependencyMonoInstaller.JsonConverter<UsersDotAuthorizeResponse>());
            var container = new DiContainer();
            container.BindInstance(Api);
            container.Bind<IUpdateInfoRepository>().To<UpdateInfoRepository>().AsSingle();
            UpdateInfo = container.Resolve<IUpdateInfoRepository>();
            var getTourFiles = new GetTourFiles(Api, new StringCache(Database), new TourFilesDeserializer().Execute);
            var imaginaryDatabase = new ImaginaryDatabase(new TourMetaCache(Database), Database);
            var estates = new EstatesRepositoryImpl(imaginaryDatabase);
            var server = new ServerApiImpl(Api);
            var tours = new ToursRepositoryImpl(imaginaryDatabase);
            Auth = new AuthServiceImpl(Api);
            Refresh = new RefreshDataRenameMePlease(tours, estates, Hierarchy, Auth, server);
            SignIn = new LoginUseCase(Api);
            Login = new Login(Auth, Refresh);
            Logout = new Logout(Auth, Hierarchy, tours);
            UserEstates = new GetUserEstates(estates, Hierarchy);
            Cancel = new CancelTourDownloading(tours);
            Delete = new DeleteTour(tours, Database, Database, Database);
            var downloading = new ActualDownloading(new TourPersistenceHandleImpl(Database, Files, Auth, getTourFiles), server,
                new TourMetaRepository(imaginaryDatabase), tours, new GetTourBadgeChanges(Hierarchy, tours));
            Download = new DownloadTour(new ScheduleSystemImpl(), tours, downloading, Delete);
        }

        public TourPersistenceStatus Status(int tourId) => Database.GetTour(tourId)?.PersistenceStatus;

        /// <summary>The tour files the server has served so far.</summary>
        public int FileRequests
        {
            get { lock (Server.Log) return serverLog.ToString().Split('\n').Count(line => line.Contains(" GET /files/")); }
        }

        public string[] CachedFiles => Directory.GetFiles(AppPath.Cache, "*.bytes", SearchOption.AllDirectories);

        public void RunUntil(Func<bool> condition) => Assert.True(PlayerLoop.RunUntil(condition, 20), "timed out");

        public void Await(UniRx.Async.UniTask task)
        {
            var t = AsTask(task);
            RunUntil(() => t.IsCompleted);
            t.GetAwaiter().GetResult();
        }

        private static async System.Threading.Tasks.Task AsTask(UniRx.Async.UniTask task) => await task;

        /// <summary>Signs in as the sign-in form does: the login use case, then Login.HackLogin.</summary>
        public void SignInAs(string email, string password)
        {
            Await(SignIn.ExecuteAsync(new LoginUseCase.LoginRequest(email, password)));
            Login.HackLogin();
        }

        /// <summary>Refreshes the estates and waits for every tour of the listed estates.</summary>
        public void RefreshAll(params int[] tourIds)
        {
            Refresh.Execute();
            RunUntil(() => tourIds.All(id => Status(id) != null));
        }

        public void Dispose()
        {
            Database.Close();
            Server.Dispose();
            Directory.Delete(Data, true);
        }
    }
}
