/*
 * Exception that carries an integer error code, a message and a pair of detail strings.
 * CmsErrorHandler raises it when a daemon call reports failure.
 */
using System;


namespace Tizen.TV.Service.Cms
{
    public class CmsAPIException : Exception
    {
        public readonly int ErrorCode;
        public readonly string ErrorMessage;
        public readonly string DetailErrorCode;
        public readonly string DetailErrorMessage;

        public CmsAPIException(int ErrorCode, string ErrorMessage, string DetailErrorCode, string DetailErrorMessage)
        {
            this.ErrorCode = ErrorCode;
            this.ErrorMessage = ErrorMessage;
            this.DetailErrorCode = DetailErrorCode;
            this.DetailErrorMessage = DetailErrorMessage;
        }

        /// <summary>
        /// Values run OK = 0, NOT_READY = 1, NOT_FOUND = 2, NETWORK_ERROR = 3, SERVER_ERROR = 4.
        /// ErrorCode is stored as a plain int.
        /// </summary>
        public enum CmsErrorCode
        {
            OK = 0,
            NOT_READY,
            NOT_FOUND,
            NETWORK_ERROR,
            SERVER_ERROR
        }
    }
}
