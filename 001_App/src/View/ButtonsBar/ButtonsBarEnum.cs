/*
 * Identifies the buttons of a buttons bar, with explicit values from 0 to 7.
 */
namespace App.View.ButtonsBar
{
    public enum ButtonsBarEnum
    {
        Settings = 0,
        Launch = 1,
        ApplicationQuit = 2,
        Volume = 3,
        Dollhouse = 4,
        IntentToLobby = 5,
        VRTVModeToggle = 6,
        FullScreenToggle = 7
    }
}
