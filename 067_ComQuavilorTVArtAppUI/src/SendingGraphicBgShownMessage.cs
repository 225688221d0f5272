/*
 * Builds a bare OnShow event when the graphic background appears; any value passed in is ignored.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingGraphicBgShownMessage : SendingMessageItemsGenerator
    {
        public SendingGraphicBgShownMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {

            return new Dictionary<string, string>
            {
                { EventKey, "OnShow" }
            };

        }
    }
}
