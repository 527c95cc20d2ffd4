namespace Domain.UseCases.Api.Server
{
    /// <summary>
    /// Codes of the server's errors: 100 to 103 are bad credentials, 104 a banned user.
    /// </summary>
    public enum ErrorCode
    {
        NoCredentials = 100,
        UnknownEmail = 101,
        WrongPassword = 102,
        InvalidToken = 103,
        UserBanned = 104
    }
}
