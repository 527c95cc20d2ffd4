using System.Net;

namespace App.Gateways.Server.Entities
{
    /// <summary>
    /// Сессия
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Создаёт сессию
        /// </summary>
        /// <param name="cookie"></param>
        public Session(CookieContainer cookie)
        {
            // May be null; IsValid then reports the session as invalid.
            CookieContainer = cookie;
        }

        /// <summary>
        /// Куки
        /// </summary>
        public CookieContainer CookieContainer { get; }

        /// <summary>
        /// Checks only for null, not whether the cookies are current.
        /// </summary>
        public static bool IsValid(Session session)
        {
            return session != null;
        }
    }
}
