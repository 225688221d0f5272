/*
 * Builds a HighContrast message whose value depends only on the message type.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingHighContrastChangedMessage : SendingMessageItemsGenerator
    {
        public SendingHighContrastChangedMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            // HighContrastOn gives "On"; any other type, in practice HighContrastOff, gives "Off".
            string valueKeyword = MessageType == ContentMessageTypes.HighContrastOn ? "On" : "Off";
            return new Dictionary<string, string>
            {
                { EventKey, $"HighContrast" },
                { ValueKey, valueKeyword }
            };
        }
    }
}
