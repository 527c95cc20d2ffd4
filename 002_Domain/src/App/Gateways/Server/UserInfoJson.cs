/*
 * Serializable wrapper that nests a single UserInfo under a field named result.
 */
using System;

namespace App.Gateways.Server
{
    [Serializable]
    public struct UserInfoJson
    {
        public UserInfo result;
    }
}
