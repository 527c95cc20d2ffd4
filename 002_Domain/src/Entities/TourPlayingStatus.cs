/*
 * The stages a tour's playback passes through, from NotPlaying to Stopped.
 */
namespace Domain.Entities
{
    public enum TourPlayingStatus
    {
        NotPlaying,
        Launching,
        Playing,
        Stoping,
        Stopped
    }
}
