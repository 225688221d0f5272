/*
 * Builds an OnContentSetting message whose value comes from the message type, not from the
 * caller's string.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingContentSettingOnOffChangedMessage : SendingMessageItemsGenerator
    {
        public SendingContentSettingOnOffChangedMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            // ContentSettingOn gives "On"; every other type, in practice ContentSettingOff, gives
            // "Off".
            string valueKeyword = MessageType == ContentMessageTypes.ContentSettingOn ? "On" : "Off";
            return new Dictionary<string, string>
            {
                { EventKey, $"OnContentSetting" },
                { ValueKey, valueKeyword }
            };
        }
    }
}
