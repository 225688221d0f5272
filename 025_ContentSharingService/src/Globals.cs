/*
 * Holds the string constants that name the service's IPC port and the reserved keys, grouped by
 * their use in requests, in messages and in shared-memory descriptors.
 */
namespace ContentSharingService
{
    public static class Globals
    {
        /// <summary>
        /// Program.cs declares its own private IPC_PORT with the same text, so the two must be
        /// changed together or the stub would listen on a port other than this one.
        /// </summary>
        public static readonly string IPC_PORT = "CoSSIPCPort";
        public static class RequestKey
        {
            public static readonly string COSS_RESERVED_COMMAND = "command";
            public static readonly string COSS_RESERVED_NO_REPLY = "no-reply";
            public static readonly string COSS_RESERVED_REQUEST_ID = "requestID";
            public static readonly string COSS_RESERVED_DATA = "data";
        }


        public static class MessageKey {
            public static readonly string COSS_RESERVED_MESSAGETYPE = "messagetype";
            /// <summary>
            /// The value is "done-args", not "message", so any code matching keys by their text
            /// must use that string and not the member name.
            /// </summary>
            public static readonly string COSS_RESERVED_MESSAGE = "done-args";
            public static readonly string COSS_RESERVED_EVENTTYPE = "eventtype";
            public static readonly string COSS_RESERVED_VERSION = "version";
            public static readonly string COSS_RESERVED_UNIQUEID = "uniqueid";
            public static readonly string COSS_RESERVED_TOTAL_PACKET_NUMBER = "totalnumber";
            public static readonly string COSS_RESERVED_ORDER = "order";
            public static readonly string COSS_RESERVED_EXCEPTION = "exception";
        }

        public static class SharedMemoryKey
        {
            public static readonly string COSS_RESERVED_ID = "id";
            public static readonly string COSS_RESERVED_PATH = "path";
            public static readonly string COSS_RESERVED_SIZE = "size";
        }

    }
}
