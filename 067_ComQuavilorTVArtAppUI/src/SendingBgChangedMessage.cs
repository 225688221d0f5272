/*
 * Builds the background update message; the caller's value is sent as the value and also passed to
 * FontUtil.GetFontColorString to fill fontValue.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingBgChangedMessage : SendingMessageItemsGenerator
    {
        public SendingBgChangedMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            return new Dictionary<string, string>
            {
                { EventKey, "BgImageUpdate" },
                { ValueKey, value },
                { "fontValue", FontUtil.GetFontColorString(value) }
            };
        }
    }
}
