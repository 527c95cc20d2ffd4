namespace Domain.Entities
{
    /// <summary>
    /// Keys of settings: domains, frame rate, language and view options.
    /// </summary>
    public enum Cfg
    {
        AppDomain, ApiDomain, FilesDomain,
        Fps,
        Lang, UseAzimuth,
        HintMode,
        TeleportDistance, Teleport,
        Volume,
    }
}
