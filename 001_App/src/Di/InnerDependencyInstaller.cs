/*
 * Sets the frame rate, runs the cache migrator, then opens the single cache Database and binds it
 * together with the caches built on it. DomainDependencyInstaller resolves these bindings later.
 */
using App.Gateways;
using App.Gateways.TourLauncher;
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Entities;
using UnityEngine;
using Zenject;

namespace App.Di
{
    using Database = Gateways.Database.Database;

    public class InnerDependencyInstaller : MonoInstaller
    {
        private const int MinimalFrameRate = 30;

        public override void InstallBindings()
        {
            // Cfg.Fps can only raise the target. A value of 60 sets 60, while 30 or 25 leave
            // Application.targetFrameRate as it was.
            if (Configuration.Value<int>(Cfg.Fps) > MinimalFrameRate)
            {
                Application.targetFrameRate = Configuration.Value<int>(Cfg.Fps);
            }

            Gateways.Migrator.CacheMigrator.Execute();

            var db = new Database();
            db.Open(new System.Uri(AppPath.Cache, System.UriKind.Absolute));
            // One Database object answers all four types. Every cache below, and every use case
            // that resolves any of these contracts, shares the same open database.
            Container.Bind(typeof(Database), typeof(ITourCacheRecord), typeof(ICacheLinker), typeof(ICacheDatabase)).FromInstance(db).AsCached();
            Container.Bind<ICache<System.Uri, Texture2D>>().FromInstance(new Gateways.Cache.TextureCache(db)).AsCached();
            Container.Bind<ICache<string, string>>().FromInstance(new Gateways.Cache.StringCache(db)).AsCached();
            Container.Bind<ITourMetaCache>().FromInstance(new Gateways.Cache.TourMetaCache(db)).AsCached();

            Container.Bind<ICache<System.Uri, byte[]>>().FromInstance(new Gateways.Cache.BinaryCache(db)).AsCached();

            Container
                .Bind<ManipulatingManager>()
                .FromComponentInHierarchy()
                .AsSingle();
        }
    }
}
