/*
 * Brings the cache folder up to the latest schema version on disk. If VERSION.txt exists, its
 * version is the starting point. Otherwise any existing cache folder is deleted and recreated, and
 * migration starts from 0.0.0. Each migration newer than the start runs in array order, then the
 * resulting version is written to VERSION.txt and the files domain is set in configuration. Any
 * exception is logged and swallowed, which skips every step after the one that failed.
 */
using System;
using System.IO;
using System.Linq;
using Domain.Entities;

namespace App.Gateways.Migrator {
    internal static class CacheMigrator {
        private static readonly SemVersion ZeroVersion = new SemVersion(0, 0, 0, "", "");
        
        /// <summary>
        /// Must stay in ascending version order: Last() is taken as the latest, and migrations run
        /// in this order.
        /// </summary>
        private static readonly Migration[] Migrations = {
            new Migration320(),
            new Migration321()
        };

        private static string GetVersionFilePath(string cachePath)
            => Path.Combine(cachePath, "VERSION.txt");

        public static void Execute()
        {
            try {
                var cachePath = AppPath.Cache;
                var cacheVersionFilePath = GetVersionFilePath(cachePath);
                SemVersion initialCacheVersion;
                
                if (File.Exists(cacheVersionFilePath)) { // do migration
                    initialCacheVersion = GetVersionFromVersionFile(cacheVersionFilePath);
                } else { // initialize empty latest version cache or do wipe
                    if (Directory.Exists(cachePath)) {
                        // Wipe without safe mode deletes the folder recursively, so the folder is
                        // recreated afterwards.
                        Wipe.Execute(cachePath);
                        Directory.CreateDirectory(cachePath);
                    } else {
                        Directory.CreateDirectory(cachePath);
                    }

                    // Starting from zero makes every migration run, beginning with 320, which
                    // creates cache.db.
                    initialCacheVersion = ZeroVersion;
                }
                
                var cacheVersion = MigrateToLatest(initialCacheVersion, cachePath);
                // Written only after every migration succeeds; after a failure the old version
                // remains and the next run retries from there.
                File.WriteAllText(cacheVersionFilePath, cacheVersion.ToString());

                UnityEngine.Debug.Log($"Migration completed: Cache version is {cacheVersion} now");
                
                // Reached only if nothing above threw.
                Configuration.Set(Cfg.FilesDomain, AppPath.DefaultCache);
            } catch (Exception e) {
                UnityEngine.Debug.Log(e);
            }
        }

        /// <summary>
        /// Migrate cache if its version less than latest
        /// </summary>
        /// <param name="cachePath">path to cache</param>
        /// <returns>initialCacheVersion if cache is up-to-date or latest version if migration completed</returns>
        private static SemVersion MigrateToLatest(SemVersion initialCacheVersion, string cachePath)
        {
            var latestVersion = Migrations.Last().Version;
            // For example, a start of 3.2.1 returns unchanged, while 3.2.0 runs only Migration321.
            if (initialCacheVersion >= latestVersion) { // not migrating
                UnityEngine.Debug.Log($"Cache version {initialCacheVersion} is up-to-date");
                return initialCacheVersion;
            }

            UnityEngine.Debug.Log($"Migrate {initialCacheVersion} to lastest ({latestVersion})");
            foreach (var migration in Migrations) {
                if (initialCacheVersion < migration.Version) {
                    UnityEngine.Debug.Log($"Execute migration {migration}");
                    migration.Execute(cachePath);
                }
            }

            return latestVersion;
        }

        private static bool DirExists(string path) => !string.IsNullOrEmpty(path) && Directory.Exists(path);
        
        /// <summary>
        /// Return cache version read from 'VERSION.txt' in the cache directory
        /// </summary>
        private static SemVersion GetVersionFromVersionFile(string versionFilePath)
            => SemVersion.Parse(File.ReadAllText(versionFilePath), false);
    }
}
