/*
 * Keeps app settings in a static dictionary keyed by Cfg and backed by a JSON file at
 * AppPath.ConfigPath. Load must run before Set, Value or Save are used, since until then the
 * dictionary is null. Load uses defaults when the file is missing or will not parse, and it adds
 * any key the file lacks from the defaults. It writes the file back only in those cases. Set
 * changes memory only, and Save persists it. Value<T> converts the stored object, so a setting
 * read from JSON in a different runtime type still comes back as the requested type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Domain.Contracts.Legacy;
using Newtonsoft.Json;
using UnityEngine;

namespace Domain.Entities
{
    public enum Cfg
    {
        AppDomain,
        ApiDomain,
        FilesDomain,
        Fps,
        Lang,
        HintMode,
        UseAzimuth,
        TeleportDistance,
        Teleport,
        Volume
    }

    public static class Configuration
    {
        /// <summary>
        /// Has one entry for each Cfg member, so Load's lookup of a missing key here cannot fail;
        /// the language default is the installed UI culture's two-letter code.
        /// </summary>
        private static readonly Dictionary<Cfg, object> defaultConfig = new Dictionary<Cfg, object>
        {
            {Cfg.AppDomain, "https://tours.example/"},
            {Cfg.ApiDomain, "https://tours.example/api/"},
            {Cfg.FilesDomain, AppPath.DefaultCache},
            {Cfg.Fps, 120},
            {Cfg.Lang, CultureInfo.InstalledUICulture.TwoLetterISOLanguageName},
            {Cfg.UseAzimuth, true},
            {Cfg.HintMode, HintMode.OncePerLaunch},
            {Cfg.TeleportDistance, 8f},
            {Cfg.Teleport, true},
            {Cfg.Volume, 100}
        };

        private static Dictionary<Cfg, object> config;

        public static void UseDefaultAndWriteToDisk(IJsonSerializer serializer)
        {
            // Copies the defaults, so later Set calls never alter defaultConfig itself.
            config = new Dictionary<Cfg, object>(defaultConfig);
            Save(serializer);
        }

        public static void Load(IJsonDeserializer<Dictionary<Cfg, object>> deserializer, IJsonSerializer serializer)
        {
            if (!File.Exists(AppPath.ConfigPath))
            {
                Configuration.UseDefaultAndWriteToDisk(serializer);
                return;
            }

            try
            {
                string json = File.ReadAllText(AppPath.ConfigPath);

                try
                {
                    // Any parse failure discards the file's content and overwrites it with
                    // defaults.
                    config = deserializer.Deserialize(json);
                }
                catch (Exception)
                {
                    Configuration.UseDefaultAndWriteToDisk(serializer);
                    return;
                }

                bool saveConfigToDisk = false;

                // Дополнить незаполненные параметры из конфига по умолчанию
                foreach (Cfg key in Enum.GetValues(typeof(Cfg)))
                {
                    if (!config.ContainsKey(key))
                    {
                        saveConfigToDisk = true;
                        // Example: a file written before Volume existed gets Volume = 100 added
                        // here, and the loop then triggers one save.
                        config.Add(key, defaultConfig[key]);
                    }
                }

                // Saves only when keys were added, so an intact file is not rewritten on every
                // start.
                if (saveConfigToDisk) Save(serializer);
            }
            catch (Exception e)
            {
                // Read or write errors are logged and rethrown, so a failed Load still reaches the
                // caller.
                Debug.LogError($"{nameof(Configuration)} :: {nameof(Load)} : {e}");
                throw;
            }
        }

        public static void Save(IJsonSerializer serializer)
        {
            var json = serializer.Serialize(config);

            // Creates the local app folder on first run, before the first write into it.
            if (!Directory.Exists(Path.GetDirectoryName(AppPath.ConfigPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(AppPath.ConfigPath));

            File.WriteAllText(AppPath.ConfigPath, json);
        }

        /// <summary>
        /// Adds or replaces the value in memory only; nothing reaches disk until Save.
        /// </summary>
        public static void Set(this Cfg cfg, object value) => config[cfg] = value;

        public static T Value<T>(this Cfg cfg)
        {
            // The checks run in a fixed order and convert instead of casting. A number stored as
            // long 120 still reads as int 120, and an enum stored as a name or an enum object
            // reads back through its string form.
            if (typeof(T) == typeof(long)) return (T) (object) Convert.ToInt64(config[cfg]);
            if (typeof(T).IsEnum) return (T) Enum.Parse(typeof(T), config[cfg].ToString());
            if (typeof(T) == typeof(float)) return (T) (object) Convert.ToSingle(config[cfg]);
            if (typeof(T) == typeof(int)) return (T) (object) Convert.ToInt32(config[cfg]);
            if (typeof(T) == typeof(bool)) return (T) (object) Convert.ToBoolean(config[cfg]);

            // Any other type, string included, is a direct cast and throws InvalidCastException if
            // the stored object has another type.
            return (T) config[cfg];
        }
    }
}
