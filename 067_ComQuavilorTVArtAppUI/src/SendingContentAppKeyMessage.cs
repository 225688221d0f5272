/*
 * Builds a TemplateAppKey message carrying the given value.
 */
using System.Collections.Generic;

using Tizen.TV.Service.Settings;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingContentAppKeyMessage : SendingMessageItemsGenerator
    {
        public SendingContentAppKeyMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            // A null or empty value returns null, so MakeMessage adds nothing and the bundle goes
            // out empty.
            if(string.IsNullOrEmpty(value))
                return null;

            return new Dictionary<string, string>
            {
                { EventKey, "TemplateAppKey" },
                { ValueKey, value }
            };
        }
    }
}
