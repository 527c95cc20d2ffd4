/*
 * Removes a directory tree, or in safe mode renames it by adding " safe" to its path.
 */
using System.IO;
using Debug = UnityEngine.Debug;

namespace App.Gateways.Migrator {
    public static class Wipe {
        public static void Execute(string path, bool safemode = false)
        {
            // A missing directory is a no-op.
            if (!Directory.Exists(path)) {
                return;
            }

            var directoryInfo = new DirectoryInfo(path);

            if (safemode) {
                var movePath = path + " safe";
                // Directory.Move throws if the target path already exists.
                Directory.Move(path, movePath);
                Debug.Log($"Папка %{path}% была перенесена в %{movePath}%");
            } else {
                directoryInfo.Delete(true);
                Debug.Log($"Папка %{path}% была была удалена");
            }
        }
    }
}
