/*
 * Contract linking tour ids to cache record ids, singly or in bunches, with unlinking per record,
 * per bunch or for a whole tour, a link count per record id, and lookup of the records linked to a
 * tour.
 */
using System.Collections.Generic;
using Domain.Entities;

namespace Domain.Contracts.Cache
{
    public interface ICacheLinker
    {
        void Link(int tourId, string recordId);

        int LinkCount(string recordId);

        void LinkBunch(int tourId, IEnumerable<string> recordIds);

        void Unlink(int tourId, string recordId);

        void UnlinkAll(int tourId);

        void UnlinkBunch(int tourId, IEnumerable<string> recordIds);

        IEnumerable<CacheRecord> GetLinkedRecords(int tourId);
    }
}
