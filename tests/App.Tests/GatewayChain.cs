using System;
using System.IO;
using System.Linq;
using App.Gateways.Database;
using Domain.Contracts.Cache;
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

namespace App.Tests
{
    /// <summary>
    /// The program's gateway chain as its installers bind it, in a fresh start of the program
    /// (AppSession) against the server stand-in on a copy of its data.
    /// </summary>
    public sealed class GatewayChain : IDisposable
    {
        private readonly AppSession app = new AppSession();
        private readonly StringWriter serverLog = new StringWriter();

        public GatewayChain() => Server.Log = TextWriter.Synchronized(serverLog);

        public string Data => app.Data;
        public TourServer Server => app.Server;
        public Database Database => app.Resolve<Database>();
        public ICache<Uri, byte[]> Files => app.Resolve<ICache<Uri, byte[]>>();
        public Api Api => app.Resolve<Api>();
        public RefreshDataRenameMePlease Refresh => app.Resolve<RefreshDataRenameMePlease>();
        public LoginUseCase SignIn => app.Resolve<LoginUseCase>();
        public Login Login => app.Resolve<Login>();
        public Logout Logout => app.Resolve<Logout>();
        public GetUserEstates UserEstates => app.Resolve<GetUserEstates>();
        public GetToursOfEstate ToursOfEstate => app.Resolve<GetToursOfEstate>();
        public CancelTourDownloading Cancel => app.Resolve<CancelTourDownloading>();
        public DeleteTour Delete => app.Resolve<DeleteTour>();
        public DownloadTour Download => app.Resolve<DownloadTour>();
        public IUpdateInfoRepository UpdateInfo => app.Resolve<IUpdateInfoRepository>();

        public TourPersistenceStatus Status(int tourId) => Database.GetTour(tourId)?.PersistenceStatus;

        /// <summary>The tour files the server has served so far.</summary>
        public int FileRequests
        {
            get { lock (Server.Log) return serverLog.ToString().Split('\n').Count(line => line.Contains(" GET /files/")); }
        }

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

        public void Dispose() => app.Dispose();
    }
}
