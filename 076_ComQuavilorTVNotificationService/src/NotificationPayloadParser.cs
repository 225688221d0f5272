/*
 * Deserializes the JSON with Newtonsoft and then checks the result in order: null data, the "type"
 * name, and for a plain notification its text, logging an error at each rejection.
 */
using System;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Turns a notification message (NotificationPayloadData's JSON) into a NotificationInfo.
    /// </summary>
    static class NotificationPayloadParser
    {
        /// <summary>
        /// Null for an empty or malformed message, and for a notification without title and
        /// message, which would show nothing.
        /// </summary>
        public static NotificationInfo ParseMessage(string message)
        {
            // Whitespace-only input is rejected here, before it reaches the deserializer.
            if (string.IsNullOrWhiteSpace(message))
            {
                ComUtil.LOGE("empty message");
                return null;
            }

            NotificationPayloadData data;
            try
            {
                data = JsonConvert.DeserializeObject<NotificationPayloadData>(message);
            }
            catch (JsonException e)
            {
                ComUtil.LOGE("failed to parse message:" + e.Message);
                return null;
            }

            // The JSON literal null deserializes without an exception to a null object, so it is
            // caught here.
            if (data == null)
            {
                ComUtil.LOGE("no data in message");
                return null;
            }

            var type = NotificationPayloadData.MessageType.None;
            // A missing or empty "type" keeps None. The name is matched ignoring case, so "Action"
            // and "action" both give Action, while "popup" rejects the message.
            if (!string.IsNullOrEmpty(data.Type) && !Enum.TryParse(data.Type, true, out type))
            {
                ComUtil.LOGE("unknown message type:" + data.Type);
                return null;
            }

            // Only the None type needs text: {"type":"action","action":{...}} passes with no title
            // or message.
            if (type == NotificationPayloadData.MessageType.None && string.IsNullOrEmpty(data.Title) && string.IsNullOrEmpty(data.Message))
            {
                ComUtil.LOGE("notification without title and message");
                return null;
            }

            return new NotificationInfo(data, type);
        }
    }
}
