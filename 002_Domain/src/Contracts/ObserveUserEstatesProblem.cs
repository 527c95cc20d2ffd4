/*
 * Problem cases for the user estate stream, used on the left of IServerApi.ObserveUserEstates and
 * in UserEstateIdsResponse.Unsynced. Callers tell the cases apart by subtype; only BadAuthData and
 * Internal carry a message string. The base class is concrete with a public constructor, so a
 * plain instance with no specific case is possible.
 */
namespace Domain.Contracts
{
    public class ObserveUserEstatesProblem
    {
        public ObserveUserEstatesProblem()
        {
        }

        public class NoAuthData : ObserveUserEstatesProblem
        {
            public NoAuthData()
            {
            }
        }

        public class BadAuthData : ObserveUserEstatesProblem
        {
            public string Message;

            public BadAuthData(string message)
            {
                Message = message;
            }
        }

        public class UserBanned : ObserveUserEstatesProblem
        {
            public UserBanned() : base()
            {
            }
        }

        public class Internal : ObserveUserEstatesProblem
        {
            public string Message;

            public Internal(string message)
            {
                Message = message;
            }
        }

        public class BadConnection : ObserveUserEstatesProblem
        {
        }
    }
}
