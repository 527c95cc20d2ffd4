/*
 * Runs the 321.sql resource against cache.db, split into statements the same way as 320.
 */
using System.IO;
using Domain.Entities;
using SQLite4Unity3d;
using UnityEngine;

namespace App.Gateways.Migrator {
    public class Migration321 : Migration {
        public override SemVersion Version => new SemVersion(3, 2, 1, "", "");
        public override void Execute(string cachePath) {
            // The file is opened without the create flag, so it must already exist, as left by
            // Migration320.
            using var cacheDb = new SQLiteConnection(Path.Combine(cachePath, "cache.db"), SQLiteOpenFlags.ReadWrite);
            var sql = Resources.Load<TextAsset>("321.sql").text;
            var lines = sql.Split(new[] { "\r\n\r\n" }, System.StringSplitOptions.None);
            foreach (var line in lines) {
                cacheDb.Execute(line);
            }
            cacheDb.Close();
        }
    }
}
