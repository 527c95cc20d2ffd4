/*
 * Concrete base problem type with two subclasses; AuthorizationProblem's constructor does not set
 * ErrorCode, which stays null until assigned.
 */
namespace Domain.Contracts
{
    public class ServerApiProblem
    {
        public ServerApiProblem()
        {
        }

        public class AuthorizationProblem : ServerApiProblem
        {
            public string ErrorCode;

            public AuthorizationProblem()
            {
            }
        }

        public class InternalError : ServerApiProblem
        {
            public InternalError()
            {
            }
        }
    }
}
