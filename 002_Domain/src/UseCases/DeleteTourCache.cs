/*
 * The tour's linked records are listed and materialised before UnlinkAll runs, so the loop works
 * from the links as they were. A file and its database entry go only once no link to the record
 * remains. A file shared by two tours therefore survives deleting one of them. The tour's own
 * record is removed last.
 */
namespace Domain.UseCases
{
    using System;
    using System.IO;
    using System.Linq;

    using Domain.Contracts.Cache;
    using Domain.Entities;

    /// <summary>
    /// Removes a tour from the cache: its record, its links, and the files no other tour links to.
    /// </summary>
    [Obsolete("Use DeleteTour instead")]
    public class DeleteTourCache
    {
        private readonly ICacheLinker linker;
        private readonly ITourCacheRecord tourRecords;
        private readonly ICacheDatabase cacheDatabase;

        public DeleteTourCache(ICacheLinker linker, ITourCacheRecord tourRecords, ICacheDatabase cacheDatabase)
        {
            this.linker = linker;
            this.tourRecords = tourRecords;
            this.cacheDatabase = cacheDatabase;
        }

        public void Execute(int tourId)
        {
            var records = this.linker.GetLinkedRecords(tourId).ToList();
            this.linker.UnlinkAll(tourId);
            foreach (var record in records)
            {
                // LinkCount is read after this tour's links are gone, so any count above zero
                // means another tour still uses the file.
                if (this.linker.LinkCount(record.Id) > 0)
                    continue;
                // The record's Destination is relative to the cache folder.
                File.Delete(Path.Combine(AppPath.Cache, record.Destination));
                this.cacheDatabase.Remove(record.Id);
            }

            this.tourRecords.Remove(tourId);
        }
    }
}
