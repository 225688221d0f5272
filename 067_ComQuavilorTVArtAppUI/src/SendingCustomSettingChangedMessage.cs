/*
 * Builds an OnSettingChanged message forwarding the caller's value; a null or empty value returns
 * null, leaving the bundle empty.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingCustomSettingChangedMessage : SendingMessageItemsGenerator
    {
        public SendingCustomSettingChangedMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            if(string.IsNullOrEmpty(value))
                return null;

            return new Dictionary<string, string>
            {
                { EventKey, "OnSettingChanged" },
                { ValueKey, value }
            };
        }
    }
}
