/*
 * Handles a minimap click at a 2D position on a given floor.
 */
namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerClickUseCase
    {
        void Click(UnityEngine.Vector2 position, int floor);
    }
}
