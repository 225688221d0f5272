/*
 * Turns a native int result code into an exception. Zero returns quietly. Any other value is
 * logged under IoTPlayerLog.LogTag and thrown as the closest standard exception type, with the
 * enum name as the message when none is given.
 */
using System;
using Tizen.Applications;

namespace Tizen.TV.Service.IoTPlayer
{
    internal static class IoTPlayerErrorFactory
    {
        internal static void ThrowException(int errorCode, string errorMessage = null)
        {
            IoTPlayerError error = (IoTPlayerError)errorCode;
            if (error == IoTPlayerError.None)
            {
                return;
            }

            Log.Error(IoTPlayerLog.LogTag, $"errorCode is : " + errorCode);
            if (string.IsNullOrEmpty(errorMessage))
            {
                // An undefined code such as 32 has no enum name, so ToString yields "32", and the
                // default branch throws a plain Exception.
                errorMessage = error.ToString();
            }

            switch (error)
            {
                case IoTPlayerError.InvalidParameter:
                    throw new ArgumentException(errorMessage);
                case IoTPlayerError.OutOfMemory:
                    throw new OutOfMemoryException(errorMessage);
                case IoTPlayerError.PermissionDenied:
                    throw new UnauthorizedAccessException(errorMessage);
                case IoTPlayerError.NotSupported:
                    throw new NotSupportedException(errorMessage);
                case IoTPlayerError.InvalidOperation:
                // ResourceConflict (7) shares InvalidOperationException with InvalidOperation.
                // Codes without a case, such as CameraDisconnected (8), fall through to a plain
                // Exception.
                case IoTPlayerError.ResourceConflict:
                    throw new InvalidOperationException(errorMessage);
                default:
                    throw new Exception(errorMessage);
            }
        }
    }
}
