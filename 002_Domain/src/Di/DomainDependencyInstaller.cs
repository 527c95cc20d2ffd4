/*
 * Registers each listed domain use case with the Zenject container as a single shared instance.
 * Every consumer resolved from this container, or from its subcontainers, then receives the same
 * object for a given use case class.
 */
using Domain.UseCases;
using Domain.UseCases.Authorization;
using Domain.UseCases.Playing;
using Zenject;

namespace Domain.Di
{
  public class DomainDependencyInstaller : MonoInstaller
  {
    /// <summary>
    /// Bind&lt;T&gt;() binds each class only to its own type, so consumers must ask for the
    /// concrete class and not for an interface it implements.
    /// </summary>
    public override void InstallBindings()
    {
      // The order of these bindings is free, because AsSingle creates each instance on first
      // resolve and not at install time.
      this.Container.Bind<CheckIfTourDeprecated>().AsSingle();
      this.Container.Bind<GetTourFiles>().AsSingle();
      this.Container.Bind<GetTourMeta>().AsSingle();
      this.Container.Bind<AddTourMetaToCache>().AsSingle();
      this.Container.Bind<GetEstatesList>().AsSingle();
      this.Container.Bind<GetPortfolioEstatesList>().AsSingle();
      this.Container.Bind<GetToursList>().AsSingle();
      this.Container.Bind<GetPortfolioToursList>().AsSingle();
      this.Container.Bind<LaunchTourUseCase>().AsSingle();
      this.Container.Bind<StopTourUseCase>().AsSingle();
      this.Container.Bind<LoginUseCase>().AsSingle();
      this.Container.Bind<LogoutUseCase>().AsSingle();
      this.Container.Bind<GetFloorsUseCase>().AsSingle();
      this.Container.Bind<GetPreviewImageUseCase>().AsSingle();
      this.Container.Bind<AppUpdateUseCase>().AsSingle();
      this.Container.Bind<QueueCacheTourFiles>().AsSingle();
      this.Container.Bind<CacheTourFiles>().AsSingle();
      this.Container.Bind<DeleteTourCache>().AsSingle();
    }
  }
}
