/*
 * Serializable pair of a user's numeric id and name, wrapped by UserInfoJson.
 */
using System;

namespace App.Gateways.Server
{
    [Serializable]
    public struct UserInfo
    {
        public int id;
        public string name;
    }
}
