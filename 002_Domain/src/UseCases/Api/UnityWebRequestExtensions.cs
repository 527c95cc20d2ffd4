using Domain.Entities;
using UnityEngine.Networking;

namespace Domain.UseCases.Api
{
    public static class UnityWebRequestExtensions
    {
        /// <summary>
        /// A request that did not reach the server throws NetworkException; an answer that is not
        /// 2xx throws HttpException.
        /// </summary>
        public static void ThrowIfError(UnityWebRequest request)
        {
            if (request.isNetworkError) throw new NetworkException(request);
            if (request.isHttpError) throw new HttpException(request);
        }
    }
}
