/*
 * Builds the pause message: one Event item, OnPause; the value argument is ignored, so null is
 * accepted.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingPauseMessage : SendingMessageItemsGenerator
    {
        public SendingPauseMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            return new Dictionary<string, string>
            {
                { EventKey, "OnPause" }
            };
        }
    }
}
