/*
 * Gives TourBadge a flat, string-only row shape for SQLite. From writes the update time as
 * invariant-culture text and the persistence status as a pipe-separated string. ToBadge parses
 * both back. StatusToString and StringToStatus are inverse formats: the status name comes first,
 * then its numbers. An Order status adds its reverted status, encoded the same way, after the
 * third pipe.
 */
using System;
using System.Globalization;
using Domain.Entities;

namespace App.Gateways.Database {
public struct TourBadgeMediator {
    public int Id { get; set; }
    public string Title { get; set; }
    public string Preview { get; set; }
    public string Updated { get; set; }
    public string PersistenceStatus { get; set; }

    public static TourBadgeMediator From (TourBadge badge) => new TourBadgeMediator {
        Id = badge.Id,
        Preview = badge.Preview,
        Title = badge.Title,
        Updated = badge.Updated.ToString (CultureInfo.InvariantCulture),
        PersistenceStatus = StatusToString (badge.PersistenceStatus)
    };

    public string ToValues () => $"{Id}, '{Title}', '{Preview}', '{Updated}', '{PersistenceStatus}'";

    public TourBadge ToBadge () =>
        new TourBadge (
            Id,
            Title,
            Preview,
            StringToStatus (PersistenceStatus),
            DateTime.Parse (Updated, CultureInfo.InvariantCulture));

    /// <summary>
    /// Examples: Offline with 1024 downloaded bytes → "Offline|1024". Order with 5 and 30 wrapping
    /// Online with 10 and 20 → "Order|5|30|Online|10|20".
    /// </summary>
    private static string StatusToString (TourPersistenceStatus status) {
        switch (status) {
            case TourPersistenceStatus.Deprecated deprecated:
                return "Deprecated" + $"|{deprecated.DownloadedBytes}|{deprecated.TargetSizeAfterUpdate}";
            case TourPersistenceStatus.Downloading downloading:
                return "Downloading" + $"|{downloading.DownloadedBytes}|{downloading.TourSizeInBytes}";
            case TourPersistenceStatus.Offline offline:
                return "Offline" + $"|{offline.DownloadedBytes}";
            case TourPersistenceStatus.Online online:
                return "Online" + $"|{online.DownloadedBytes}|{online.TourSizeInBytes}";
            case TourPersistenceStatus.Order order:
                return "Order" + $"|{order.DownloadedBytes}|{order.TourSizeInBytes}|" + StatusToString (order.GetRevertedStatus ());
        }

        // A status subtype not listed above throws.
        throw new Exception ($"Нет схемы для сериализации статуса {status.GetType()}");
    }

    private static readonly char[] SplitChar = new[] { '|' };

    /// <summary>
    /// Использует разделитель | чтобы распарсить тип и параметры статуса
    /// из последовательности байт в реальный объект 
    /// </summary>
    private static TourPersistenceStatus StringToStatus (string raw) {
        // A limit of 4 keeps any nested Order text whole: "Order|5|30|Online|10|20" → ["Order",
        // "5", "30", "Online|10|20"].
        var parsed = raw.Split (SplitChar, 4);
        if (parsed.Length == 0)
            throw new Exception ("Пустых значений быть не должно");
        var key = parsed[0];
        switch (key) {
            case "Deprecated":
                // Too few fields throw IndexOutOfRangeException; non-numeric fields throw
                // FormatException.
                return new TourPersistenceStatus.Deprecated (long.Parse (parsed[1]), long.Parse (parsed[2]));
            case "Downloading":
                return new TourPersistenceStatus.Downloading (long.Parse (parsed[1]),
                    long.Parse (parsed[2]));
            case "Offline":
                return new TourPersistenceStatus.Offline (long.Parse (parsed[1]));
            case "Online":
                return new TourPersistenceStatus.Online (long.Parse (parsed[1]),
                    long.Parse (parsed[2]));
            case "Order":
                // The Order is rebuilt from its reverted status alone; parsed[1] and parsed[2] are
                // not read in this branch.
                var reverted = StringToStatus (parsed[3]); // вместо for loop. рекурсия на битых данных (если намеренно было портануто поле Reverted
                // Only Deprecated or Online are accepted as the reverted status; any other parsed
                // status throws below.
                switch (reverted) {
                    case TourPersistenceStatus.Deprecated deprecated:
                        return new TourPersistenceStatus.Order (deprecated);
                    case TourPersistenceStatus.Online online:
                        return new TourPersistenceStatus.Order (online);
                }

                throw new Exception ("Такой тип статуса не может быть в origin");
        }

        // A leading name that matches no case throws.
        throw new Exception ("Такой тип статуса не сериализуется");
    }
}
}
