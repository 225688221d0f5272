/*
 * Holds the log tag that every log call in this assembly uses, and the error codes that native
 * calls return.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Connectivity.TIM
{
    class Definition
    {

        internal static string LogTag
        {
            get
            {
                return "TIMService";
            }
        }

        /// <summary>
        /// None is zero and each later name counts up by one from it, in the same order as the
        /// entries in the thrower's exception list.
        /// </summary>
        internal enum Error
        {
            None = 0,
            Unknown,
            Internal,
            InvalidState,
            InvalidHandle,
            InvalidParam,
            OperationFailed,
            AlreadyDone,
            NotSupported
        }
    }
}
