/*
 * Names the service layer's error codes. Most are negative in the -550xxx range, grouped by
 * hundreds, while 8888 and 9999 are positive. HTTP_REQUEST_ERROR has the same value, -550001, as
 * SSOOpenApiErrorCode.NetworkErrorOfSSOAPI.
 */
namespace CSAccount.Common_Util
{
    /// <summary>service error code</summary>
    public enum SSOServiceErrorCode
    {
        HTTP_REQUEST_ERROR = -550001,
        PARSE_RSP_DATA = -550300,
        WRITE_SS_CANNOT_FIND_KEY = -550400,
        WRITE_SS_CANNOT_FIND_XML = -550401,
        WRITE_SS_DATA_BY_SS = -550402,
        UPATE_SS_CMD_BY_NO_DATA = -550403,
        READ_SS_DATA_BY_SS = -550404,
        NOT_LOGGED_IN = -550600,
        ALREADY_LOG_IN = -550601,
        NOT_REGISTERED_ID = -550602,
        NEED_PASSWORD = -550603,
        USER_AUTHTOKEN_NOT_MATCHED = -550604,
        UNREGISTERED_KEY = -550701,
        UNMACTCHING_GUID = -550702,
        NEED_AGREEMENT = -550801,
        HASNO_USER_INFO = -550802,
        GET_USER_FAILED = 8888,
        CHECK_TNC_MANDANTORY_FAILED = 9999,
    }
}
