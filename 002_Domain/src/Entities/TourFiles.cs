/*
 * TourFile describes one file with a remote URL, a local URL, a size and a state. TourFiles
 * bundles a tour's files at one resolution with a total size that is passed in rather than summed
 * from Files.
 */
namespace Domain.Entities
{
    public struct TourFile
    {
        /// <summary>
        /// Each constructor chains to this() so all auto-properties start zeroed before assignment.
        /// </summary>
        public TourFile(int id, string url, int size, int state) : this()
        {
            Id = id;
            Url = url;
            Size = size;
            State = state;
            LocalUrl = string.Empty;
        }
        
        public TourFile(int id, string url, string localUrl, int size, int state) : this()
        {
            Id = id;
            Url = url;
            LocalUrl = localUrl;
            Size = size;
            State = state;
        }
        
        public int Id { get; set; }
        
        public TourFile(int id, string url) : this()
        {
            Id = id;
            Url = url;
            Size = 0;
            State = 0;
            LocalUrl = string.Empty;
        }

        public string Url { get; set; }
        public string LocalUrl { get; set; }
        public int Size { get; set; }
        public int State { get; set; }

        /// <summary>
        /// Leaves Id at 0 and LocalUrl null, unlike the other constructors, which set LocalUrl to
        /// an empty string.
        /// </summary>
        public TourFile(string url) : this()
        {
            Url = url;
            Size = 0;
            State = 0;
        }
    }

    public class TourFiles
    {
        public readonly int Id;
        public readonly int Resolution;

        public readonly TourFile[] Files;

        public readonly long TotalSize;

        public TourFiles(int id, int resolution, TourFile[] files, long totalSize)
        {
            Id = id;
            Resolution = resolution;
            Files = files;
            TotalSize = totalSize;
        }
    }
}
