// Stand-in for UnityEngine.Networking.UnityWebRequest and UnityWebRequestAsyncOperation: real HTTP
// through one shared HttpClient (and file:// or absolute paths read from disk). The transfer runs
// off the main thread; the request's state (progress, result, error text as Unity phrases it,
// response code) is set on the main thread by posting to PlayerLoop.Context, where the operation
// completes, so awaits and `completed` resume in the frame loop as in Unity.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal void SetProgress(float value) => progress = value;

        internal void Finish() => Complete();
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly CancellationTokenSource abort = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation operation;
        private int progressPosted;
        private long receivedBytes;
        private long expectedBytes = -1;
        private long shownBytes;
        private long shownExpected = -1;
        private bool aborted;

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url) => this.url = url;

        public UnityWebRequest(Uri uri) => this.uri = uri;

        public UnityWebRequest(string url, string method) : this(url) => this.method = method;

        public UnityWebRequest(Uri uri, string method) : this(uri) => this.method = method;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public Uri uri
        {
            get => Uri.TryCreate(url, UriKind.Absolute, out var u) ? u : null;
            set => url = value?.OriginalString;
        }

        public string method { get; set; } = kHttpVerbGET;

        /// <summary>Seconds before the request is given up; 0 means no limit.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public bool isDone { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public bool isNetworkError => result == Result.ConnectionError;

        public bool isHttpError => result == Result.ProtocolError;

        public string error { get; private set; }

        public long responseCode { get; private set; } = -1;

        /// <summary>The share of the body received (as of the last progress update on the main thread); -1 before sending.</summary>
        public float downloadProgress => isDone ? 1f : operation == null ? -1f : shownExpected > 0 ? Mathf.Clamp01((float)shownBytes / shownExpected) : 0f;

        /// <summary>Starts the transfer; the operation completes on the main thread.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its operation cannot be sent again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var context = PlayerLoop.Context;
            Task.Run(() => Transfer(context));
            return operation;
        }

        /// <summary>Stops the transfer; the request ends with the error "Request aborted".</summary>
        public void Abort()
        {
            if (isDone) return;
            aborted = true;
            abort.Cancel();
            if (operation == null) Finish(Result.ConnectionError, "Request aborted", -1, null);
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        private void OnMain(SynchronizationContext context, Action action)
        {
            if (context != null) context.Post(_ => action(), null);
            else action();
        }

        private async Task Transfer(SynchronizationContext context)
        {
            Result outcome;
            string errorText = null;
            long code = -1;
            byte[] body = null;
            using (var timeoutSource = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(abort.Token, timeoutSource.Token))
            {
                try
                {
                    var target = Target();
                    if (target == null)
                    {
                        outcome = Result.ConnectionError;
                        errorText = "Cannot resolve destination host";
                    }
                    else if (target.IsFile)
                    {
                        (outcome, errorText, code, body) = await ReadFile(target.LocalPath, context, linked.Token);
                    }
                    else
                    {
                        (outcome, errorText, code, body) = await Fetch(target, context, linked.Token);
                    }
                }
                catch (OperationCanceledException)
                {
                    outcome = Result.ConnectionError;
                    errorText = aborted ? "Request aborted" : "Request timeout";
                }
                catch (HttpRequestException e)
                {
                    outcome = Result.ConnectionError;
                    errorText = e.InnerException is SocketException s && (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.NoData)
                        ? "Cannot resolve destination host"
                        : "Cannot connect to destination host";
                }
                catch (IOException)
                {
                    outcome = Result.ConnectionError;
                    errorText = aborted ? "Request aborted" : "Cannot connect to destination host";
                }
            }
            OnMain(context, () => Finish(outcome, errorText, code, body));
        }

        private Uri Target()
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (Uri.TryCreate(url, UriKind.Absolute, out var u) && (u.IsFile || u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps)) return u;
            return Path.IsPathRooted(url) ? new Uri(Path.GetFullPath(url)) : null;
        }

        private async Task<(Result, string, long, byte[])> ReadFile(string path, SynchronizationContext context, CancellationToken token)
        {
            if (!File.Exists(path)) return (Result.ConnectionError, "Cannot connect to destination host", -1, null);
            var bytes = await File.ReadAllBytesAsync(path, token);
            Interlocked.Exchange(ref expectedBytes, bytes.Length);
            Interlocked.Exchange(ref receivedBytes, bytes.Length);
            return (Result.Success, null, 200, bytes);
        }

        private async Task<(Result, string, long, byte[])> Fetch(Uri target, SynchronizationContext context, CancellationToken token)
        {
            // This stub sends no request headers beyond the content type and keeps none of the
            // response's headers, unlike Unity, which has SetRequestHeader and GetResponseHeaders.
            using (var request = new HttpRequestMessage(new HttpMethod(method), target))
            {
                if (uploadHandler?.data != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType)) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                }
                using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    Interlocked.Exchange(ref expectedBytes, response.Content.Headers.ContentLength ?? -1);
                    var buffer = new MemoryStream();
                    using (var stream = await response.Content.ReadAsStreamAsync(token))
                    {
                        var chunk = new byte[81920];
                        int n;
                        while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            Interlocked.Add(ref receivedBytes, n);
                            PostProgress(context);
                        }
                    }
                    var code = (long)response.StatusCode;
                    if (code >= 400)
                    {
                        var reason = string.IsNullOrEmpty(response.ReasonPhrase) ? ((HttpStatusCode)code).ToString() : response.ReasonPhrase;
                        return (Result.ProtocolError, $"HTTP/1.1 {code} {reason}", code, buffer.ToArray());
                    }
                    return (Result.Success, null, code, buffer.ToArray());
                }
            }
        }

        /// <summary>Posts one progress update at a time to the main thread.</summary>
        private void PostProgress(SynchronizationContext context)
        {
            if (context == null || Interlocked.Exchange(ref progressPosted, 1) == 1) return;
            context.Post(_ =>
            {
                Interlocked.Exchange(ref progressPosted, 0);
                if (isDone) return;
                shownBytes = Interlocked.Read(ref receivedBytes);
                shownExpected = Interlocked.Read(ref expectedBytes);
                operation.SetProgress(downloadProgress);
            }, null);
        }

        private void Finish(Result outcome, string errorText, long code, byte[] body)
        {
            if (isDone) return;
            if (aborted && outcome != Result.ConnectionError)
            {
                outcome = Result.ConnectionError;
                errorText = "Request aborted";
                body = null;
            }
            responseCode = code;
            shownBytes = Interlocked.Read(ref receivedBytes);
            shownExpected = Interlocked.Read(ref expectedBytes);
            if (body != null && downloadHandler != null)
            {
                try
                {
                    downloadHandler.Receive(body);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    outcome = Result.DataProcessingError;
                    errorText = e.Message;
                }
            }
            result = outcome;
            error = errorText;
            isDone = true;
            operation?.Finish();
        }

        /// <summary>
        /// Get is the only static factory in this stub, unlike Unity, which also has Post, Put,
        /// Delete and Head.
        /// </summary>
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Get(Uri uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);

        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);

        public static UnityWebRequest GetTexture(Uri uri) => GetTexture(uri.OriginalString, false);

        public static UnityWebRequest GetTexture(Uri uri, bool nonReadable) => GetTexture(uri.OriginalString, nonReadable);
    }
}
