namespace Core.TourModules.AudioModule
{
    /// <summary>
    /// The sound of a tour.
    /// </summary>
    public class AudioModule
    {
        public bool Mute { get; set; }
    }
}
