/*
 * Network failure exception whose UnityWebRequest constructor takes the request's error text as
 * the message and records its uri.
 */
using System;
using System.Net.Http;
using UnityEngine.Networking;

namespace Domain.Entities
{
    public class NetworkException : Exception
    {
        public Uri uri;

        public NetworkException(UnityWebRequest uwr) : base(uwr.error)
        {
            uri = uwr.uri;
        }

        /// <summary>
        /// Leaves uri null and does not keep ex as the inner exception.
        /// </summary>
        public NetworkException(HttpRequestException ex) : base(ex.Message)
        {
        }
    }
}
