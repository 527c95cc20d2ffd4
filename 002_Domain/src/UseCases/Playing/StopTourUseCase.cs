/*
 * Stops the playing tour in order: the playing state shows Stoping while the launcher stops, then
 * the current meta is cleared and the state is set to NotPlaying.
 */
namespace Domain.UseCases.Playing
{
	[System.Obsolete("LMA 7828")]
	public class StopTourUseCase
	{
		private readonly Contracts.Legacy.ITourStateObservableRepository playingState;
		private readonly Contracts.Legacy.ITourLauncherService launcher;
		private readonly Contracts.Legacy.ICurrentMetaRepository currentMetaRepository;


		public StopTourUseCase(Contracts.Legacy.ITourStateObservableRepository playingState, Contracts.Legacy.ITourLauncherService launcher, Contracts.Legacy.ICurrentMetaRepository currentMetaRepository)
		{
			this.playingState = playingState;
			this.launcher = launcher;
			this.currentMetaRepository = currentMetaRepository;
		}

		/// <summary>
		/// Being async void, this gives callers no task to await; the steps after Stop run only
		/// once it completes.
		/// </summary>
		public async void Execute()
		{
			playingState.Set(Entities.TourPlayingStatus.Stoping);
			await launcher.Stop();
			currentMetaRepository.Set(null);
			playingState.Set(Entities.TourPlayingStatus.NotPlaying);
		}
	}
}
