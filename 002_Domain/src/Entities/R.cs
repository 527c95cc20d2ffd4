namespace Domain.Entities
{
    /// <summary>
    /// Keys of the localized strings. Each name is a key of the language files in
    /// StreamingAssets/lang; a name ending in _f is a format string.
    /// </summary>
    public enum R
    {
        DefaultHrefString,
        DemoTours,
        Empty_Input_TourId,
        Exit,
        Floor_f,
        FullScreen,
        Headset,
        Hint_Touchpad,
        Hint_Trigger,
        Launch,
        LauncherError,
        MainMenu_ConnectionLostAlert,
        MainMenu_EmptyAlert,
        MainMenu_HelpNeededAlert,
        MenuAbort,
        MenuDelete,
        MenuDownload,
        MenuLaunch,
        MenuOffline,
        MenuUpdate,
        MetadataError,
        MyTours,
        NoInternetConnectionMessage,
        PatchCannotBeCreated,
        Settings,
        SwapDollhouse,
        Title_Entrance_By_100,
        Toast_BadConnection,
        Toast_HelpNeeded,
        TourCannotBeLaunched_f,
        TourCannotBePatched,
        TourDontExists,
        TourPatchingIsCanceled,
        TourViewCanDownloadText,
        TourViewIsEmptyText,
        hint_language_change,
        invalid_tour,
        string_networkProblem,
        string_signIn,
        string_sorryBut,
        update_window
    }
}
