/*
 * Serializable error payload whose Error property flattens the Errors array into one string.
 */
using System;

namespace App.Gateways.Server
{
    [Serializable]
    public struct UsersAuthorizeResponseError
    {
        public string[] Errors { get; set; }

        public string Error
        {
            get
            {
                // Starts empty, so a null Errors array yields "". Each entry gets a space after
                // it, so {"a","b"} gives "a b " with a trailing space.
                var error = "";

                if (Errors != null)
                {
                    foreach (var e in Errors)
                    {
                        error += e + " ";
                    }
                }

                return error;
            }
        }
    }
}
