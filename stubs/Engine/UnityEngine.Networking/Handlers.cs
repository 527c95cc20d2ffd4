// Stand-in for UnityEngine.Networking's download and upload handlers: where a request's response
// goes (a buffer or a texture) and what it sends.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public bool isDone { get; private set; }

        public byte[] data => GetData();

        public string text => GetText();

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

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; }

        public virtual void Dispose()
        {
        }
    }
}
