namespace Core.TourBuilder
{
    /// <summary>
    /// Where and how a tour starts or the spectator goes; without one a tour starts at its meta's
    /// start point.
    /// </summary>
    public interface IStartPoint
    {
    }
}
