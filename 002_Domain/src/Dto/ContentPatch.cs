/*
 * Per-tour set of files to download and delete with read-only properties, plus GetEmpty for a
 * patch that changes nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.Dto
{
    public class ContentPatch
    {
        public ContentPatch(int tourId, IEnumerable<Entities.TourFile> download, IEnumerable<Entities.TourFile> delete)
        {
            TourId = tourId;
            Download = download;
            Delete = delete;
        }

        public int TourId { get; }
        public IEnumerable<Entities.TourFile> Download { get; }
        public IEnumerable<Entities.TourFile> Delete { get; }

        /// <summary>
        /// Download-only patch, in which Delete is an empty sequence rather than null.
        /// </summary>
        public ContentPatch(int tourId, IEnumerable<Entities.TourFile> download)
        {
            TourId = tourId;
            Download = download;
            Delete = Enumerable.Empty<Entities.TourFile>();
        }

        public static ContentPatch GetEmpty(int tourId)
        {
            return new ContentPatch(tourId, Enumerable.Empty<Entities.TourFile>(), Enumerable.Empty<Entities.TourFile>());
        }
        
        /// <summary>
        /// Enumerates both sequences to count them, so lazy queries run again and a null sequence
        /// throws; two downloads and no deletes print download : 2, delete : 0.
        /// </summary>
        public override string ToString()
        {
            return $"ContentPatch(download : {Download.Count()}, delete : {Delete.Count()})";
        }
    }
}
