/*
 * Extracts a tour id from typed text, or returns a problem when extraction fails.
 */
using UiKit.Base;
using UiKit.Navigator;
using Domain.Entities;

namespace UiKit.LaunchById
{
    public interface ILaunchByIdInteractor : IInteractor
    {
        Either<TourIdRegexExtractorProblem, int> GetTourId(string inputText);
    }
}
