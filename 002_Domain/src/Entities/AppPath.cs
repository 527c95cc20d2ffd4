/*
 * Derives per-user folders once from the OS roaming and local app-data folders plus Unity's
 * company and product names; the default cache folder and the config file sit under the local one.
 */
using System;
using System.IO;

namespace Domain.Entities
{
    public static class AppPath
    {
        public static readonly string Roaming = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), UnityEngine.Application.companyName, UnityEngine.Application.productName);
        public static readonly string Local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), UnityEngine.Application.companyName, UnityEngine.Application.productName);
        public static readonly string DefaultCache = Path.Combine(AppPath.Local, "cache" + Path.DirectorySeparatorChar);
        public static readonly string ConfigPath = Path.Combine(Local, "config.json");
        /// <summary>
        /// Read from the loaded configuration on each access, so it needs Configuration loaded
        /// first and reflects later Set calls on FilesDomain.
        /// </summary>
        public static string Cache => Configuration.Value<string>(Cfg.FilesDomain);
    }
}
