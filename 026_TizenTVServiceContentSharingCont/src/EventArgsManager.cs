/*
 * Builds ContentProviderEventArgs stamped with this provider's ID. One method takes an event type
 * and a parameter dictionary. The other makes an ERROR event, optionally carrying a serialized
 * exception.
 */
using System.Collections.Generic;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public static class EventArgsManager
    {
        public static ContentProviderEventArgs MakeEventArgs(
            ContentProviderEventType eventType,
            Dictionary<string, string> param)
        {
            ContentProviderEventArgs eventArgs =
                new ContentProviderEventArgs()
                {
                    ID = Define.CONTENT_PROVIDER_ID,
                    EventType = eventType,
                    Params = param
                };

            return eventArgs;
        }

        /// <summary>
        /// The exception is optional, so callers can raise a bare error event.
        /// </summary>
        public static ContentProviderEventArgs MakeErrorEventArgs(global::System.Exception e = null)
        {
            ContentProviderEventArgs eventArgs =
                new ContentProviderEventArgs()
                {
                    ID = Define.CONTENT_PROVIDER_ID,
                    EventType = ContentProviderEventType.ERROR
                };
            // Without an exception, ErrorInfo is left unset. With one, the serialized exception
            // becomes the message of an UNKNOWN_ERROR response.
            if (e != null)
            {
                ResponseInfo errorInfo = new ResponseInfo()
                {
                    ErrorType = ErrorType.UNKNOWN_ERROR,
                    ErrorMessage = Serializer.Serialize(e)
                };
                eventArgs.ErrorInfo = errorInfo;
            }
            return eventArgs;
        }
    }
}
