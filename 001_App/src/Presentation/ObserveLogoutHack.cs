namespace App.Presentation
{
    /// <summary>
    /// Bound for the whole project by ProjectDependencyMonoInstaller; nothing resolves it yet.
    /// </summary>
    public class ObserveLogoutHack
    {
    }
}
