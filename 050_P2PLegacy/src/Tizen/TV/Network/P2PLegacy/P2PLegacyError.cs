using System;

namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// Specifies Error code of p2p legacy.
    /// </summary>
    public enum P2PLegacyError
    {
        /// <summary>
        /// Successful.
        /// </summary>
        None = 0,
        /// <summary>
        /// Operation not permitted
        /// </summary>
        NotPermitted = -1,
        /// <summary>
        /// Invalid parameter.
        /// </summary>
        InvalidParameter = -22,
        /// <summary>
        /// Out of Memory.
        /// </summary>
        OutOfMemory = -12,
        /// <summary>
        /// Permission denied.
        /// </summary>
        PermissionDenied = -13,
        /// <summary>
        /// Device or Resource busy.
        /// </summary>
        ResourceBusy = -16,
        /// <summary>
        /// Operation timeout.
        /// </summary>
        ConnectionTimeOut = -110,
        /// <summary>
        /// Operation Canceled
        /// </summary>
        Canceled = -125,
        /// <summary>
        /// Operation now in progress.
        /// </summary>
        NowInProgress = -115,
        /// <summary>
        /// Device or Resource not supported.
        /// </summary>
        NotSupported = -1073741822,
        /// <summary>
        /// No Data
        /// </summary>
        NoData = -61,
        /// <summary>
        /// P2P initalize error.
        /// </summary>
        NotInitialized = -29753343,
        /// <summary>
        /// Unknown operation failed.
        /// </summary>
        ErrorInternal = -29753342,
        /// <summary>
        /// The requested operation is already finished.
        /// </summary>
        AlreadyDone = -29753341,
        /// <summary>
        /// Operation failed.
        /// </summary>
        OperationFailed = -29753340,
        /// <summary>
        /// Failed to assign IP address.
        /// </summary>
        IpAssignmentFailed = -29753339,
        /// <summary>
        /// The requested operation is already registered.
        /// </summary>
        AlreadyRegistered = -29753327,
        /// <summary>
        /// Database Operation Failed.
        /// </summary>
        DBFailed = -29753326,
        /// <summary>
        /// The requested operation is not registered.
        /// </summary>
        NotRegistered = -29753325,
    }
}
