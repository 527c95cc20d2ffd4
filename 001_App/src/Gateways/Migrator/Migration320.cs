/*
 * Creates cache.db if it is missing and runs the SQL from the 320.sql resource against it.
 */
using System.IO;
using Domain.Entities;
using SQLite4Unity3d;
using UnityEngine;

namespace App.Gateways.Migrator {
    public class Migration320 : Migration {
        public override SemVersion Version => new SemVersion(3, 2, 0, "", "");
        
        public override void Execute(string cachePath) {
            using var cacheDb = new SQLiteConnection(Path.Combine(cachePath, "cache.db"), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
            var sql = Resources.Load<TextAsset>("320.sql").text;
            // Statements are split on blank lines made of two CRLF pairs, so the resource must use
            // CRLF line endings.
            var lines = sql.Split(new[] { "\r\n\r\n" }, System.StringSplitOptions.None);
            foreach (var line in lines) {
                cacheDb.Execute(line);
            }
            cacheDb.Close();
        }
    }
}
