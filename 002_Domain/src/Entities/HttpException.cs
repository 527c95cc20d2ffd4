/*
 * Exception built from a finished UnityWebRequest, with its error text as message and its response
 * code and URI kept.
 */
using System;
using UnityEngine.Networking;

namespace Domain.Entities
{
    public class HttpException : Exception
    {
        public long responseCode;
        public Uri uri;

        public HttpException(UnityWebRequest uwr) : base(uwr.error)
        {
            responseCode = uwr.responseCode;
            uri = uwr.uri;
        }
    }
}
