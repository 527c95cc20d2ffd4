/*
 * Binds the scene-side gateways: the router assigned in the inspector, the UI controllers and tour
 * launch services found as components in the scene, and the repositories and tour module
 * controllers that Zenject constructs itself. DomainDependencyInstaller resolves
 * ITourLauncherService, ITourStateObservableRepository, ICurrentMetaRepository and
 * IUpdateInfoRepository from here, so this installer has to run before it. The private helpers
 * only shorten the repeated singleton bindings.
 */
using App.Gateways;
using App.Gateways.TourLauncher;
using App.Presentation;
using Domain.Contracts.Legacy;
using UnityEngine;
using Zenject;

namespace App.Di
{
    public class GatewaysDependencyInstaller : MonoInstaller
    {
        /// <summary>
        /// This is set in the Unity inspector. It is bound as itself and its interfaces as this
        /// exact serialized object.
        /// </summary>
        [SerializeField] private MonitorSpaceRouter monitorSpaceRouter;

        public override void InstallBindings()
        {
            Container
                .BindInterfacesAndSelfTo<MonitorSpaceRouter>()
                .FromInstance(monitorSpaceRouter);
            BindComponent<UltimateUiController>();
            BindComponent<FrontSpaceRouter>();

            // FromComponentInHierarchy needs a component implementing the interface somewhere in
            // the scene. NonLazy makes the lookup happen when the container starts rather than on
            // first use.
            Container
                .Bind<ITourLauncherService>()
                .FromComponentInHierarchy()
                .AsSingle()
                .NonLazy();
            Container
                .Bind<IInterruptionNotificator>()
                .FromComponentInHierarchy()
                .AsSingle()
                .NonLazy();

            BindInterfaceToType<ITourStateObservableRepository, TourStateObservableRepository>();
            BindInterfaceToType<ICurrentMetaRepository, Gateways.TourMetaDataRepository.CurrentMetaRepository>();

            Container.Bind<HasHeadsetRepository>().AsSingle();
            Container.Bind<IsDemoTourService>().AsSingle();
            Container.Bind<IUpdateInfoRepository>().To<UpdateInfoRepository>().AsSingle();

            Container.Bind<CacheSupportAssetAccessor>().To<CacheSupportAssetAccessor>().AsSingle();
            // The launcher hands the running tour's overlays, actions and shadows to these.
            Container.BindInterfacesAndSelfTo<Core.TourModules.OverlayModule.OverlayController>().AsSingle();
            Container.BindInterfacesAndSelfTo<Core.TourModules.ActionModule.ActionController>().AsSingle();
            Container.BindInterfacesAndSelfTo<Core.TourModules.ShadowModule.ShadowController>().AsSingle();
            // The launched tour's status, which the launcher sets and the tour's views follow.
            Container.Bind<global::Domain.Contracts.ITourLaunchStatusHolder>().To<TourLaunchStatusHolder>().AsSingle();
        }

        /// <summary>
        /// Finds T as a component in the scene, binds it as itself and all its interfaces, and
        /// resolves it when the container starts. The returned binder would allow further
        /// conditions, which the callers here do not add.
        /// </summary>
        private IfNotBoundBinder BindComponent<T>()
        {
            return Container
                .BindInterfacesAndSelfTo<T>()
                .FromComponentInHierarchy()
                .AsSingle()
                .NonLazy();
        }

        private ConcreteIdArgConditionCopyNonLazyBinder BindInterfaceToType<T, TR>()
            where TR : T
        {
            return Container
                .Bind<T>()
                .To<TR>()
                .AsSingle();
        }

        /// <summary>
        /// Same as the overload above, except the binding only serves injections that ask for this
        /// id.
        /// </summary>
        private ConcreteIdArgConditionCopyNonLazyBinder BindInterfaceToType<T, TR>(object id)
            where TR : T
        {
            return Container
                .Bind<T>()
                .WithId(id)
                .To<TR>()
                .AsSingle();
        }
    }
}
