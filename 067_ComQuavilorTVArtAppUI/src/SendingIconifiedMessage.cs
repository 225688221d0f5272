/*
 * Builds the iconified message: a single Event item set to OnIconified, whatever value is passed,
 * including null.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingIconifiedMessage : SendingMessageItemsGenerator
    {
        public SendingIconifiedMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            return new Dictionary<string, string>
            {
                { EventKey, "OnIconified" }
            };
        }
    }
}
