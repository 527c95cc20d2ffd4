// Stand-in for UnityEngine.Networking's download and upload handlers: where a request's response
// goes (a buffer, a texture, a file) and what it sends.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public bool isDone { get; private set; }

        public byte[] data => GetData();

        public string text => GetText();

        public string error { get; protected set; }

        protected virtual byte[] GetData() => received;

        /// <summary>The data as UTF-8 (a BOM is dropped), as Unity decodes it.</summary>
        protected virtual string GetText()
        {
            var d = GetData();
            return d == null ? null : new UTF8Encoding(false).GetString(d).TrimStart('\uFEFF');
        }

        /// <summary>Takes the whole response body (on the main thread).</summary>
        internal void Receive(byte[] body)
        {
            received = body;
            Completed(body);
            isDone = true;
        }

        private protected virtual void Completed(byte[] body)
        {
        }

        public virtual void Dispose()
        {
        }

        protected static T GetCheckedDownloader<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null) throw new NullReferenceException("Cannot get content from a null UnityWebRequest object");
            if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            if (www.isNetworkError) throw new InvalidOperationException(www.error);
            return (T)www.downloadHandler;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerBuffer>(www).text;
    }

    /// <summary>Makes a texture of the image received (Unity's 8x8 red "missing" image when the data is no PNG or JPEG).</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool readable;
        private Texture2D result;

        public DownloadHandlerTexture() : this(true)
        {
        }

        public DownloadHandlerTexture(bool readable) => this.readable = readable;

        public Texture2D texture => result;

        private protected override void Completed(byte[] body)
        {
            result = new Texture2D(2, 2);
            result.LoadImage(body, !readable);
        }

        public static Texture2D GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerTexture>(www).texture;
    }

    /// <summary>Writes the body to a file (made with its folders); data and text are not kept.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;
        private readonly bool append;

        public DownloadHandlerFile(string path) : this(path, false)
        {
        }

        public DownloadHandlerFile(string path, bool append)
        {
            this.path = path;
            this.append = append;
        }

        public bool removeFileOnAbort { get; set; }

        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported");

        protected override string GetText() => throw new NotSupportedException("String access is not supported");

        private protected override void Completed(byte[] body)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            using (var file = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write)) file.Write(body, 0, body.Length);
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; }

        public float progress => 1f;

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
            contentType = "application/octet-stream";
        }
    }
}
