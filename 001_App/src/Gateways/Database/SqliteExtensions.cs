/*
 * Inserts or replaces each value on the connection one at a time, without an enclosing
 * transaction.
 */
using System.Collections.Generic;
using SQLite4Unity3d;

namespace App.Gateways.Database {
    public static class SqliteExtensions {
        public static void InsertOrReplaceAll<T> (this SQLiteConnection connection, IEnumerable<T> values) {
            foreach (var value in values) 
                connection.InsertOrReplace (value);
        }
    }
}
