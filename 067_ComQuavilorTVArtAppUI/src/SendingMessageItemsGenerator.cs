/*
 * Base for builders of the string dictionaries sent as content messages. Each subclass fills the
 * Event, Status or Value keys, optionally from a value, and keeps the message type given at
 * construction so that one class can serve several types.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class SendingMessageItemsGenerator
    {
        protected const string EventKey = "Event";
        protected const string StatusKey = "Status";
        protected const string ValueKey = "Value";

        public ContentMessageTypes MessageType { get; }

        public SendingMessageItemsGenerator(ContentMessageTypes messageType)
        {
            MessageType = messageType;
        }

        /// <summary>
        /// Implementations may return null when the value they need is missing, so callers must
        /// handle a null result.
        /// </summary>
        public abstract Dictionary<string, string> GenerateMessageItems(string value);
    }
}
