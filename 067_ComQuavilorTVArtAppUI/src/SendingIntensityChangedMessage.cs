/*
 * Builds an intensity change message with Event set to OnIntensityChanged and the given value
 * under Value. A null or empty value returns null instead of a dictionary, so callers must check
 * for it.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingIntensityChangedMessage : SendingMessageItemsGenerator
    {
        public SendingIntensityChangedMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            return new Dictionary<string, string>
            {
                { EventKey, "OnIntensityChanged" },
                { ValueKey, value }
            };
        }
    }
}
