namespace Domain.Entities
{
    /// <summary>
    /// The latest application version as the server announces it.
    /// </summary>
    public class UpdateInfo
    {
        public string Message;
        public string Version;
        public string DownloadLink;
        public bool IsCritical;
    }
}
