/*
 * Turns a failed PisaIPCFuncResult into a CmsAPIException. Error fields are read from the result's
 * parameters into an ErrorInfo, and those values are used to build the thrown exception. The Cms
 * operations call checkResultThrowException after each synchronous daemon call.
 */
using Tizen.TV.Service.Pisa.IPC;


namespace Tizen.TV.Service.Cms
{
    static class CmsErrorHandler
    {
        public class ErrorInfo
        {
            public ErrorInfo(int errorCode, string errorMessage, string detailErrorCode, string detailErrorMessage) { ErrorCode = errorCode; ErrorMessage = errorMessage; DetailErrorCode = detailErrorCode; DetailErrorMessage = detailErrorMessage; }

            public int ErrorCode { get; set; }
            public string ErrorMessage { get; set; }
            public string DetailErrorCode { get; set; }
            public string DetailErrorMessage { get; set; }
        };

        /// <summary>
        /// Reads "ErrorCode" as an int and as a string, and "ErrorMessage" twice, so the detail
        /// fields hold the same keys as the main ones. The return values of the reads are not
        /// checked, and it always returns true.
        /// </summary>
        public static bool parseErrorInfo(PisaIPCFuncResult _funResult, out ErrorInfo _errorInfo)
        {
            CSLogger.Info("parse Error Information");

            _funResult.GetParamInt("ErrorCode", out int errorCode);
            _funResult.GetParamString("ErrorMessage", out string errorMessage);
            _funResult.GetParamString("ErrorCode", out string detailErrorCode);
            _funResult.GetParamString("ErrorMessage", out string detailErrorMessage);
            ErrorInfo errorInfo = new ErrorInfo(errorCode, errorMessage, detailErrorCode, detailErrorMessage);
            _errorInfo = errorInfo;
            return true;
        }

        /// <summary>
        /// Throws unconditionally, without checking the result's status.
        /// </summary>
        public static void handleErrorThrowException(PisaIPCFuncResult _funResult)
        {
            CSLogger.Error("Failed parse Error Info and throw excption!!");
            parseErrorInfo(_funResult, out ErrorInfo error);
            throw new CmsAPIException(error.ErrorCode, error.ErrorMessage, error.DetailErrorCode, error.DetailErrorMessage);
        }

        /// <summary>
        /// Never returns false: a successful result gives true and a failed one throws
        /// CmsAPIException built from the parsed error fields.
        /// </summary>
        public static bool checkResultThrowException(PisaIPCFuncResult _funResult)
        {
            if (false == _funResult.GetResult())
            {
                CSLogger.Error("Failed parse Error Info and throw excption!!");
                parseErrorInfo(_funResult, out ErrorInfo error);
                throw new CmsAPIException(error.ErrorCode, error.ErrorMessage, error.DetailErrorCode, error.DetailErrorMessage);
            }
            return true;
        }
    }
}
