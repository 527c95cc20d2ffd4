// Stand-in for UnityEngine.Resources and TextAsset: assets loaded by path from the Resources folder
// next to the program (Path.Combine(AppContext.BaseDirectory, "Resources", path + extension), or
// the path itself when it names a file with its extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text) => content = Encoding.UTF8.GetBytes(text ?? "");

        internal TextAsset(byte[] bytes) => content = bytes;

        /// <summary>The content as UTF-8 (a BOM is dropped).</summary>
        public string text => new UTF8Encoding(false).GetString(content).TrimStart('\uFEFF');

        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".sql", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The file of a resource path (given without extension, '/'-separated) with one of the extensions.</summary>
        private static string Find(string path, string[] extensions)
        {
            var basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (var ext in extensions)
            {
                if (File.Exists(basePath + ext)) return basePath + ext;
            }
            // a path that already ends in its extension ("320.sql" for the file 320.sql)
            return File.Exists(basePath) && Array.IndexOf(extensions, Path.GetExtension(basePath).ToLowerInvariant()) >= 0 ? basePath : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>A TextAsset (text files) or a Texture2D/Sprite (PNG, JPEG) at the path; null when there is none. The same object is returned on each load.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            lock (loaded)
            {
                if (loaded.TryGetValue(key, out var cached) && cached != null) return cached;
                Object result = null;
                var name = Path.GetFileName(path);
                if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Find(path, textExtensions) is string textFile)
                {
                    result = new TextAsset(File.ReadAllBytes(textFile)) { name = name };
                }
                else if (Find(path, imageExtensions) is string imageFile)
                {
                    var texture = new Texture2D(2, 2) { name = name };
                    texture.LoadImage(File.ReadAllBytes(imageFile));
                    if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) result = texture;
                    else if (systemTypeInstance == typeof(Sprite)) result = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
                if (result != null) loaded[key] = result;
                return result;
            }
        }

        /// <summary>Forgets loaded resources that the program no longer needs (all cached ones here); completes at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            lock (loaded) loaded.Clear();
            GC.Collect();
            var op = new ResourceRequest();
            op.Done();
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal void Done() => Complete();
    }
}
