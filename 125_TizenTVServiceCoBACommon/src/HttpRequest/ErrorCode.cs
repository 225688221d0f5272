/*
 * HTTP API error codes. InvalidToken and InvalidSAccessToken share 4011, so comparing a received
 * 4011 cannot tell the two names apart.
 */
namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public enum ErrorCode
    {
        MissingRequiredHeader = 4001,

        InvalidSAccessToken = 4011,

        InvalidAToken = 4103,
        ATokenExpired = 4104,

        InternalServerError = 5001,

        ///!< OAUTH ERROR CODE
        InvalidToken = 4011,
        InvalidClientID = 4012,
        InvalidCodeVerification = 4013,
        UnregisteredClientID = 4014,
        InvalidCode = 4015,
        InvalidURL = 4016,
    }
}
