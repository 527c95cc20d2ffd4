/*
 * Lets the tour player return the app to the lobby.
 */
namespace UiKit.Navigator
{
    public interface ITourPlayerNavigator
    {
        void ToLobby();
    }
}
