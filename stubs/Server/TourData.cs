// Tours server stand-in: the data folder (users.json, estates.json, appVersion.json, previews/,
// tours/<id>/), read afresh on every request so tests can change it while the server runs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed class UserData
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Timezone { get; set; }
        public bool Banned { get; set; }
    }

    public sealed class TourData
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Preview { get; set; }
        public string Updated { get; set; }
    }

    /// <summary>Owner = null: a portfolio (demo) estate; otherwise the id of the user who owns it.</summary>
    public sealed class EstateData
    {
        public int Id { get; set; }
        public int? Owner { get; set; }
        public string Title { get; set; }
        public string Preview { get; set; }
        public string Created { get; set; }
        public List<TourData> Tours { get; set; } = new();
    }

    public sealed class AppVersionData
    {
        public string Current_version { get; set; }
        public string Download_url { get; set; }
        public string Message { get; set; }
        public bool Critical { get; set; }
    }

    public sealed class DataFolder
    {
        private static readonly JsonSerializerOptions Options = new()
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };

        public DataFolder(string root) => Root = Path.GetFullPath(root);

        public string Root { get; }

        public List<UserData> Users() => Read<List<UserData>>("users.json") ?? new();
        public List<EstateData> Estates()
        {
            var estates = Read<List<EstateData>>("estates.json") ?? new();
            foreach (var e in estates) e.Tours ??= new();
            return estates;
        }
        public AppVersionData AppVersion() => Read<AppVersionData>("appVersion.json");

        public string TourDir(int tourId) => Path.Combine(Root, "tours", tourId.ToString());

        /// <summary>Files of a tour for tours.getFiles: everything in its folder (recursively) but meta.json,
        /// as paths relative to the folder with '/' separators, in ordinal order.</summary>
        public List<(string RelPath, long Size)> TourFiles(int tourId)
        {
            var dir = TourDir(tourId);
            if (!Directory.Exists(dir)) return new();
            return Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => (Rel: Path.GetRelativePath(dir, f).Replace('\\', '/'), Size: new FileInfo(f).Length))
                .Where(f => f.Rel != "meta.json")
                .OrderBy(f => f.Rel, System.StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>Full path of a file below Root/sub, or null if it is missing or outside that folder.</summary>
        public string SafeFile(string sub, string relPath)
        {
            var baseDir = Path.GetFullPath(Path.Combine(Root, sub)) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(baseDir, relPath));
            return full.StartsWith(baseDir, System.StringComparison.Ordinal) && File.Exists(full) ? full : null;
        }

        private T Read<T>(string name)
        {
            var path = Path.Combine(Root, name);
            if (!File.Exists(path)) return default;
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            return JsonSerializer.Deserialize<T>(stream, Options);
        }
    }
}
