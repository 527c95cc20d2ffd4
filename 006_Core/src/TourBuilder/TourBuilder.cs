using System;
using Core.DefaultBehaviours;
using Core.TourModules;
using Core.TourModules.ModelModule;
using Core.TourModules.RegularModule;
using Cysharp.Threading.Tasks;

namespace Core.TourBuilder
{
    /// <summary>
    /// A tour while it is built: its modules, in the order they run.
    /// </summary>
    public interface ITourComposition : ITourObject
    {
        void AddModule(ITourModule module);

        void InsertModule(ITourModule module, int index);
    }

    public static class TourBuilder
    {
        /// <summary>
        /// Builds the tour with its model and regular modules, then the extra ones, and shows the
        /// start point (the meta's when none is given). A start that cannot be shown disposes the
        /// tour and throws.
        /// </summary>
        public static async UniTask<ITourObject> Build(DefaultTourDetailsProvider details, DefaultTourAssetsProvider assets,
            ITourEnvironment environment, Action<ITourComposition> buildExtraModules, IStartPoint startPoint = null)
        {
            var tour = new TourObject(details.Points, assets);
            try
            {
                tour.AddModule(new ModelModule(await assets.GetModel(), details.Points.Values, environment));
                tour.AddModule(new RegularModule(details.Points.Values, environment));
                buildExtraModules(tour);
                await tour.Start(startPoint ?? new SkyboxPoint(details.StartPointId, details.StartRotation));
                return tour;
            }
            catch
            {
                tour.Dispose();
                throw;
            }
        }
    }
}
