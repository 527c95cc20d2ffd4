/*
 * Wraps the cache.db SQLite file inside the cache domain. It holds cache records (id to relative
 * file path), tour-to-record links, per-tour offline state, estates and tour badges. Open must run
 * before any other call: it sets Domain and opens the file read-write without the create flag, so
 * the file must already exist. The getters catch every exception, including the one First throws
 * when no row matches, and return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain.Contracts.Cache;
using Domain.Entities;
using SQLite4Unity3d;
using UnityEngine;

namespace App.Gateways.Database {
public class Database : ICacheDatabase, IDisposable, ICacheLinker, ITourCacheRecord {
    private SQLiteConnection connection;

    public void Open (Uri cacheDomain) {
        Domain = cacheDomain;
        var path = Path.Combine (cacheDomain.LocalPath, "cache.db");

        // Any earlier connection is disposed before a new one replaces it.
        Close ();
        connection = new SQLiteConnection (path, SQLiteOpenFlags.ReadWrite);
        // Trace is turned off here, so the handler below is not attached.
        connection.Trace = false;

        if (connection.Trace)
            connection.TraceEvent += (message) => { Debug.Log ("Trace : " + message); };
    }

    public void Close () => connection?.Dispose ();

    /// <summary>
    /// Returns the cache records joined to this tour through TourCacheLink; an unlinked tour gives
    /// an empty result.
    /// </summary>
    public IEnumerable<CacheRecord> GetLinkedRecords (int tourId) {
        var query = $@"
                SELECT b.* FROM 
                TourCacheLink a 
                JOIN 
                CacheRecord b 
                ON a.CacheRecordId = b.Id
                AND a.TourId = {tourId}";

        return connection.Query<CacheRecord> (query);
    }

    /// <summary>
    /// Deletes only the record row; its file and any links are left in place.
    /// </summary>
    public void Remove (string recordId) => connection.Execute ("DELETE FROM CacheRecord WHERE Id = ?", recordId);

    public void Unlink (int tourId, string recordId) =>
        connection.Execute ("DELETE FROM TourCacheLink " +
            $"WHERE TourId = {tourId} " +
            "AND CacheRecordId = ?", recordId);

    public void UnlinkAll (int tourId) => connection.Execute ("DELETE FROM TourCacheLink " +
        $"WHERE TourId = {tourId}");

    /// <summary>
    /// One transaction around the loop, on the caller's thread like every other call on the
    /// connection; an exception reaches the caller.
    /// </summary>
    public void UnlinkBunch (int tourId, IEnumerable<string> records) {
        connection.BeginTransaction ();
        foreach (var record in records)
            Unlink (tourId, record);

        connection.Commit ();
    }

    /// <summary>
    /// INSERT OR IGNORE skips a row that breaks a table constraint instead of throwing.
    /// </summary>
    public void Link (int tourId, string recordId) =>
        connection.Execute ("INSERT OR IGNORE INTO TourCacheLink VALUES(?, ?)", tourId, recordId);

    /// <summary>
    /// Counts how many tour links point at the record; 0 means no tour references it.
    /// </summary>
    public int LinkCount (string recordId) =>
        connection.ExecuteScalar<int> ("SELECT COUNT(*) FROM TourCacheLink WHERE CacheRecordId = ?", recordId);

    /// <summary>
    /// Wraps all links in one transaction, so they are committed together.
    /// </summary>
    public void LinkBunch (int tourId, IEnumerable<string> records) {
        connection.BeginTransaction ();
        foreach (var record in records)
            Link (tourId, record);
        connection.Commit ();
    }

    /// <summary>
    /// No match and a query failure both return null, so Has cannot tell them apart.
    /// </summary>
    public CacheRecord? Get (string recordKey) {
        try {
            return connection.Query<CacheRecord> ("SELECT * FROM CacheRecord WHERE Id = ? LIMIT 1", recordKey)
                .First ();
        } catch (Exception) {
            return null;
        }
    }

    public Uri Domain { get; set; }

    public bool Has (string key) => Get (key).HasValue;

    /// <summary>
    /// Values are positional, so the table's columns must be ordered Id, Destination.
    /// </summary>
    public void Put (CacheRecord record) =>
        connection.Execute ("INSERT OR REPLACE INTO CacheRecord VALUES(?, ?)", record.Id, record.Destination);

    public void Dispose () {
        connection?.Dispose ();
    }

    /// <summary>
    /// Deletes the tour's state row; this is separate from Remove(string), which deletes cache
    /// records.
    /// </summary>
    public void Remove (int tourId) =>
        connection.Execute ($"DELETE FROM {nameof(TourStateRecord)} WHERE {nameof(TourStateRecord.TourId)} = {tourId}");

    /// <summary>
    /// isOffline is stored as 1 or 0; a second call for the same tour replaces the row if the
    /// table's key covers TourId.
    /// </summary>
    public void AddOrUpdate (int tourId, bool isOffline) {
        var date = DateTime.Now;

        // The timestamp is local time with its timezone offset.
        var query = $"INSERT OR REPLACE INTO {nameof(TourStateRecord)} VALUES ({tourId}, {(isOffline ? 1 : 0)}, '{date:yyyy-MM-dd HH:mm:sszzz}')";
        connection.Execute (query);
    }

    public TourStateRecord? Get (int tourId) {
        try {
            return connection
                .Query<TourStateRecord> (
                    $"SELECT * FROM {nameof(TourStateRecord)} WHERE {nameof(TourStateRecord.TourId)} = {tourId}")
                .First ();
        } catch (Exception) {
            return null;
        }
    }

    /// <summary>
    /// Created is written through string interpolation, so its text follows the current culture's
    /// format.
    /// </summary>
    public void InsertOrReplace (Estate estate) =>
        connection.Execute ($"INSERT OR REPLACE INTO {nameof(Estate)} VALUES (?, ?, ?, ?, ?)",
            estate.Id, estate.Title, estate.TourCount, estate.Preview, $"{estate.Created}");

    public Estate? GetEstate (int estateId) {
        try {
            return connection
                .Query<Estate> (
                    $"SELECT * FROM {nameof(Estate)} WHERE {nameof(Estate.Id)} = {estateId}")
                .First ();
        } catch (Exception e) {
            Debug.Log ($"DB.GetEstateException {e}");
            return null;
        }
    }

    /// <summary>
    /// The row is read as a mediator and converted by ToBadge; a parse failure there also returns
    /// null.
    /// </summary>
    public TourBadge? GetTour (int tourId) {
        try {
            var badge = connection
                .Query<TourBadgeMediator> (
                    $"SELECT * FROM {nameof(TourBadgeMediator)} WHERE {nameof(TourBadge.Id)} = {tourId} LIMIT 1")
                .First ();
            return badge.ToBadge ();
        } catch (Exception e) {
            Debug.Log ($"DB.GetTourException : {e}");
            return null;
        }
    }

    /// <summary>
    /// Returns null, not an empty array, on failure, and one row that cannot be parsed fails the
    /// whole call.
    /// </summary>
    public TourBadge[] GetAllTours () {
        try {
            return connection
                .Query<TourBadgeMediator> ("SELECT * FROM TourBadgeMediator")
                .Select (m => m.ToBadge ())
                .ToArray ();
        } catch (Exception e) {
            Debug.Log ($"DB.GetAllToursException : {e}");
            return null;
        }
    }

    /// <summary>
    /// Goes through the mediator so that Updated and the persistence status are stored as strings.
    /// </summary>
    public void InsertOrReplace (TourBadge badge) {
        var mediator = TourBadgeMediator.From (badge);
        connection.Execute ("INSERT OR REPLACE INTO TourBadgeMediator VALUES (?, ?, ?, ?, ?)",
            mediator.Id, mediator.Title, mediator.Preview, mediator.Updated, mediator.PersistenceStatus);
    }
}
}
