/*
 * Meta failure value whose ErrorCode is 0 when omitted.
 */
namespace Domain.Contracts
{
    public struct UnableToGetMeta
    {
        public UnableToGetMeta(int errorCode = default)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
