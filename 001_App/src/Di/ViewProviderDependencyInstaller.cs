/*
 * Binds the view providers and presenters, then shows the first panels. The presenters are built
 * around interactors that DomainDependencyInstaller binds, so that installer must run first, and
 * most are NonLazy so they exist as soon as the container starts. The two
 * ViewProviderScriptableObject assets are bound to the same type, and WhenInjectedInto decides
 * which consumer receives which. The scene's UIController is injected by hand at the end, so
 * panels can be shown during install.
 */
using App.Interactor;
using App.Presentation;
using App.Presentation.ButtonsBarComponents;
using App.View;
using App.ViewProvider;
using UnityEngine;
using Zenject;

namespace App.Di
{
    public class ViewProviderDependencyInstaller : MonoInstaller
    {
        [SerializeField] private ViewProviderScriptableObject instantiatesViewProviderScriptableObject;
        [SerializeField] private ViewProviderScriptableObject keepViewProviderScriptableObject;
        [SerializeField] private UIController uiController;

        public override void InstallBindings()
        {
            Container
                .Bind<UIController>()
                .FromInstance(uiController)
                .AsSingle()
                .NonLazy();

            // Two bindings of one type are told apart by WhenInjectedInto, so each provider
            // receives only its own asset.
            Container
                .Bind<ViewProviderScriptableObject>()
                .FromInstance(instantiatesViewProviderScriptableObject)
                .WhenInjectedInto<InstantiatesViewProvider>();
            Container
                .Bind<ViewProviderScriptableObject>()
                .FromInstance(keepViewProviderScriptableObject)
                .WhenInjectedInto<KeepViewProvider>();
            // With no scope given, Zenject makes these transient, so ButtonsBarPresenter and
            // UIController each get their own InstantiatesViewProvider.
            Container
                .Bind<IViewProvider>()
                .To<InstantiatesViewProvider>()
                .WhenInjectedInto<ButtonsBarPresenter>()
                .NonLazy();
            Container
                .Bind<IViewProvider>()
                .To<InstantiatesViewProvider>()
                .WhenInjectedInto<UIController>()
                .NonLazy();

            // Resolve needs DomainDependencyInstaller's bindings to be in place already. Each
            // presenter here is built by hand around one interactor.
            var downloadManagerInteractor = Container.Resolve<IDownloadManagerInteractor>();
            Container
                .Bind<DownloadManagerPresenter>()
                .FromInstance(new DownloadManagerPresenter(downloadManagerInteractor))
                .AsSingle()
                .NonLazy();
            var estateInteractor = Container.Resolve<IEstateInteractor>();
            Container
                .Bind<EstatePresenter>()
                .FromInstance(new EstatePresenter(estateInteractor))
                .AsSingle()
                .NonLazy();
            var tourInteractor = Container.Resolve<ITourInteractor>();
            Container
                .Bind<TourPresenter>()
                .FromInstance(new TourPresenter(tourInteractor))
                .AsSingle()
                .NonLazy();
            Container
                .Bind<UiKit.Settings.SettingsPresenter>()
                .FromInstance(new UiKit.Settings.SettingsPresenter(Container.Resolve<UiKit.Settings.ISettingsInteractor>()))
                .AsSingle()
                .NonLazy();
            // The headset's reticle, which CasterListener moves.
            Container
                .Bind<UiKit.Reticle.ReticlePresenter>()
                .FromInstance(new UiKit.Reticle.ReticlePresenter(new UiKit.Reticle.ReticleInteractor()))
                .AsSingle();
            var blockInteractor = Container.Resolve<IBlockInteractor>();
            Container
                .Bind<BlockPresenter>()
                .FromInstance(new BlockPresenter(blockInteractor))
                .AsSingle()
                .NonLazy();

            // The presenters of the launched tour's overlays, their tooltips and actions.
            Container.Bind<UiKit.Overlay.OverlayPresenter>().AsSingle().NonLazy();
            Container.Bind<UiKit.Overlay.OverlayTooltip.UI.OverlayTooltipUIPresenter>().AsSingle().NonLazy();
            Container.Bind<UiKit.Overlay.OverlayTooltip.World.OverlayTooltipWorldPresenter>().AsSingle().NonLazy();
            Container.Bind<UiKit.Action.Popup.ActionPopupPresenter>().AsSingle().NonLazy();
            Container.Bind<UiKit.Action.Video.ActionVideoPresenter>().AsSingle().NonLazy();
            Container.Bind<UiKit.Action.Sound.ActionSoundPresenter>().AsSingle().NonLazy();

            // Injects the serialized UIController now, applying the IViewProvider binding meant
            // for it, so ShowPanel can run before the container finishes. EstateView is shown
            // before BlockView.
            Container.Inject(uiController);
            uiController.ShowPanel<EstateView>();
            uiController.ShowPanel<BlockView>();
        }
    }
}
