/*
 * Defines the error kinds that code using these contracts can report.
 */
namespace Domain.Contracts
{
    public enum ErrorType
    {
        BadInternet,

        GetMetaError,
    }
}
