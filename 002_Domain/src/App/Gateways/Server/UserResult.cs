/*
 * Serializable pairing of a token string with the UserFields of the user.
 */
using System;

namespace App.Gateways.Server
{
    [Serializable]
    public struct UserResult
    {
        public string Token { get; set; }
        public UserFields User { get; set; }
    }
}
