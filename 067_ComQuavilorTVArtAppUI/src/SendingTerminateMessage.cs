/*
 * Builds the terminate message, which uses the Status key rather than Event, set to Exit; the
 * value argument is ignored.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingTerminateMessage : SendingMessageItemsGenerator
    {
        public SendingTerminateMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            return new Dictionary<string, string>()
            {
                { StatusKey, "Exit" }
            };
        }
    }
}
