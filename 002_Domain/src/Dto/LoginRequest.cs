/*
 * Immutable login credentials plus a remember flag; the constructor sets Remember to true when the
 * caller omits it.
 */
namespace Domain.Dto
{
    public struct LoginRequest
    {
        public string Email { get; }
        public string Password { get; }

        public bool Remember { get; }
        

        public LoginRequest(string email, string password, bool remember=true)
        {
            Email = email;
            Password = password;
            Remember = remember;
        }
    }
}
