namespace App.Gateways.TourLauncher.Mappers
{
    /// <summary>
    /// Per-keypress rotation step constants for TV keyboard control; horizontal and vertical are
    /// kept separate so each axis can be tuned alone.
    /// </summary>
    public static class TvMapper
    {
        private const float keyRotationHorizontal = 5;
        private const float keyRotationVertical = 5;
    }
}
