/*
 * Builds a bare ConfigUpdate event; any value passed in is ignored.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingConfigUpdateMessage : SendingMessageItemsGenerator
    {
        public SendingConfigUpdateMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            return new Dictionary<string, string>
            {
                { EventKey, "ConfigUpdate" }
            };
        }
    }
}
