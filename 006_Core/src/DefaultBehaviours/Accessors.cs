using System;
using System.Threading;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.DefaultBehaviours
{
    /// <summary>
    /// Reads a text from a URL (http or file). A failed request gives null, so the caller can try
    /// again later.
    /// </summary>
    public static class StringAccessor
    {
        public static async UniTask<string> Get(Uri uri, CancellationToken cancellationToken = default) =>
            (await Send(UnityWebRequest.Get(uri), cancellationToken))?.downloadHandler.text;

        /// <summary>
        /// The finished request, or null when it failed.
        /// </summary>
        internal static async UniTask<UnityWebRequest> Send(UnityWebRequest request, CancellationToken cancellationToken)
        {
            await request.SendWebRequest().ConfigureAwait(cancellationToken: cancellationToken);
            if (!request.isNetworkError && !request.isHttpError) return request;

            Debug.LogWarning($"{request.url} : {request.error}");
            return null;
        }
    }

    /// <summary>
    /// Reads a texture from a URL (http or file); a failed request gives null, as StringAccessor.
    /// </summary>
    public static class Texture2DAccessor
    {
        public static async UniTask<Texture2D> Get(Uri uri, CancellationToken cancellationToken = default)
        {
            var request = await StringAccessor.Send(UnityWebRequestTexture.GetTexture(uri), cancellationToken);
            return request == null ? null : DownloadHandlerTexture.GetContent(request);
        }
    }
}
