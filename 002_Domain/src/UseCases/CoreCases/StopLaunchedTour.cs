/*
 * Stops the running tour, but only from the Playing state. It records Stopping with the playing
 * tour's data, awaits the launcher's Stop, and then returns the status to NothingIsHappening.
 */
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.CoreCases
{
    public class StopLaunchedTour
    {
        readonly ITourLauncher tourLauncher;
        readonly ITourLaunchStatusHolder statusRepo;

        public StopLaunchedTour(ITourLauncher tourLauncher, ITourLaunchStatusHolder statusRepo)
        {
            this.tourLauncher = tourLauncher;
            this.statusRepo = statusRepo;
        }

        public async void Execute()
        {
            var status = statusRepo.Get();

            if (status is null || status is TourLaunchStatus.NothingIsHappening)
            {
                return;
            }

            // GettingMeta, Launching, Stopping and the failure states are all ignored here, so a
            // launch still in progress cannot be stopped.
            if (!(status is TourLaunchStatus.Playing playing))
            {
                return;
            }

            statusRepo.Set(new TourLaunchStatus.Stopping(playing.Meta, playing.Resolution, playing.TourObject));

            try
            {
                await tourLauncher.Stop();
            }
            finally
            {
                // Returning to NothingIsHappening, even when Stop throws, lets LaunchTour start
                // again and makes DollhouseUseCase report false.
                statusRepo.Set(new TourLaunchStatus.NothingIsHappening());
            }
        }
    }
}
