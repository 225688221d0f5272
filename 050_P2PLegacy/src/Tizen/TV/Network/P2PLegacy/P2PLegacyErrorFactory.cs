/*
 * Turns a P2PLegacyError into an exception so native failures surface as throws. Every path
 * through the switch throws, including None and codes the enum does not name. A call therefore
 * never returns normally, and code after it does not run.
 */
namespace Tizen.TV.Network.P2PLegacy
{
    internal static class P2PLegacyErrorFactory
    {
        /// <summary>
        /// The callers shown call this only after a nonzero native code or a failed precondition.
        /// Passing None would still throw, through the default branch.
        /// </summary>
        internal static void ThrowP2PLegacyException(P2PLegacyError error)
        {
            switch (error)
            {
                case P2PLegacyError.InvalidParameter:
                    throw new global::System.InvalidOperationException("Invalid Parameter");
                case P2PLegacyError.OutOfMemory:
                    throw new global::System.InvalidOperationException("Out Of Memory");
                case P2PLegacyError.PermissionDenied:
                    throw new global::System.InvalidOperationException("Permission Denied");
                case P2PLegacyError.NotPermitted:
                    throw new global::System.InvalidOperationException("Not Permitted");
                case P2PLegacyError.ResourceBusy:
                    throw new global::System.InvalidOperationException("Resource Busy");
                case P2PLegacyError.ConnectionTimeOut:
                    throw new global::System.InvalidOperationException("Connection TimeOut");
                case P2PLegacyError.Canceled:
                    throw new global::System.InvalidOperationException("Canceled");
                case P2PLegacyError.NowInProgress:
                    throw new global::System.InvalidOperationException("Now In Progress");
                case P2PLegacyError.NotSupported:
                    throw new global::System.InvalidOperationException("Not Supported");
                case P2PLegacyError.NoData:
                    throw new global::System.InvalidOperationException("No Data");
                // This is the only case mapped to NotSupportedException; every other code becomes
                // InvalidOperationException. Catching InvalidOperationException alone therefore
                // misses use before initialization.
                case P2PLegacyError.NotInitialized:
                    throw new global::System.NotSupportedException("Not Initialized");
                case P2PLegacyError.ErrorInternal:
                    throw new global::System.InvalidOperationException("Error Internal");
                case P2PLegacyError.AlreadyDone:
                    throw new global::System.InvalidOperationException("Already Done");
                case P2PLegacyError.OperationFailed:
                    throw new global::System.InvalidOperationException("Operation Failed");
                case P2PLegacyError.IpAssignmentFailed:
                    throw new global::System.InvalidOperationException("Ip Assignment Failed");
                case P2PLegacyError.AlreadyRegistered:
                    throw new global::System.InvalidOperationException("Already Registered");
                case P2PLegacyError.DBFailed:
                    throw new global::System.InvalidOperationException("DB Failed");
                case P2PLegacyError.NotRegistered:
                    throw new global::System.InvalidOperationException("Not Registered");
                // Reached for None and for any native code the enum does not name. For example, a
                // return of -5 casts to an unnamed value and lands here with the generic message.
                default:
                    throw new global::System.InvalidOperationException("UnhandledException");
            }
        }
    }
}
