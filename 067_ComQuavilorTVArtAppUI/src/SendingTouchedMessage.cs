/*
 * Builds a ConfigUpdate event that carries the given value under Value. A null or empty value
 * returns null, so no dictionary is produced for it.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingTouchedMessage : SendingMessageItemsGenerator
    {
        public SendingTouchedMessage(ContentMessageTypes messageType) : base(messageType)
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
                { EventKey, "ConfigUpdate" },
                { ValueKey, value }
            };
        }
    }
}
