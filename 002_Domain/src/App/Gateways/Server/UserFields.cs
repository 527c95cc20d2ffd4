/*
 * Serializable data holder for a user's id, email, name and timezone, carried inside UserResult.
 */
using System;

namespace App.Gateways.Server
{
    [Serializable]
    public struct UserFields
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Timezone { get; set; }
    }
}
