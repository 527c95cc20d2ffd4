/*
 * Record store under a domain Uri, keyed by string; Get returns a nullable CacheRecord, so callers
 * must handle null.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts.Cache
{
    public interface ICacheDatabase
    {
        Uri Domain { get; }

        CacheRecord? Get(string recordKey);

        bool Has(string key);

        void Put(CacheRecord record);

        void Remove(string recordId);
    }
}
