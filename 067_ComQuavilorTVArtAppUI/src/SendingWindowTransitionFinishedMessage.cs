/*
 * Builds the transition-finished message. Event is always finishtransition, and Value is added
 * only for a non-empty value, so null gives one item and "x" gives two.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingWindowTransitionFinishedMessage : SendingMessageItemsGenerator
    {
        public SendingWindowTransitionFinishedMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            Dictionary<string, string> items = new Dictionary<string, string>
            {
                { EventKey, "finishtransition" }
            };

            if (!string.IsNullOrEmpty(value))
            {
                items.Add(ValueKey, value);
            }

            return items;
        }
    }
}
