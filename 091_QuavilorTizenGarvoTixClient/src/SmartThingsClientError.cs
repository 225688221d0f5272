using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// The results of the SmartThings client calls, and the exception each failure is thrown as:
    /// parameter errors as ArgumentException, a refused token as UnauthorizedAccessException, the
    /// others as InvalidOperationException.
    /// </summary>
    internal static class SmartThingsClientError
    {
        internal const int None = 0;
        internal const int InvalidParameter = -1;
        internal const int InvalidArguments = -2;
        internal const int OperationFailed = -3;
        internal const int InvalidCloudAccessToken = -4;
        internal const int RelevantDataNotFound = -5;

        internal static Exception GetException(int error)
        {
            switch (error)
            {
                case InvalidParameter:
                case InvalidArguments:
                    return new ArgumentException("Invalid parameter");
                case InvalidCloudAccessToken:
                    return new UnauthorizedAccessException("Invalid cloud access token");
                case RelevantDataNotFound:
                    return new InvalidOperationException("Relevant data not found");
                default:
                    return new InvalidOperationException("Operation failed (" + error + ")");
            }
        }

        /// <summary>The exception itself when it is one of these; any other is wrapped as a failed operation.</summary>
        internal static Exception GetException(Exception e)
        {
            if (e is ArgumentException || e is InvalidOperationException || e is UnauthorizedAccessException)
            {
                return e;
            }
            return new InvalidOperationException(e.Message, e);
        }
    }

    /// <summary>The results of the device, group and scene cache calls, and their exceptions.</summary>
    internal static class GarvoTixClientError
    {
        internal const int None = 0;
        internal const int InvalidParameter = -1;
        internal const int InvalidParameterNative = -2;
        internal const int NoData = -3;
        internal const int OperationFailed = -4;

        internal static Exception GetException(int error)
        {
            switch (error)
            {
                case InvalidParameter:
                case InvalidParameterNative:
                    return new ArgumentException("Invalid parameter");
                case NoData:
                    return new InvalidOperationException("No data");
                default:
                    return new InvalidOperationException("Operation failed (" + error + ")");
            }
        }

        internal static Exception GetException(Exception e)
        {
            return SmartThingsClientError.GetException(e);
        }
    }

    /// <summary>The argument checks of the device calls.</summary>
    internal enum Error
    {
        None = SmartThingsClientError.None,
        InvalidArgument = SmartThingsClientError.InvalidArguments,
    }
}
