/*
 * Builds the resume message: one Event item, OnResume; the value argument is ignored, so null is
 * accepted.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingResumeMessage : SendingMessageItemsGenerator
    {
        public SendingResumeMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            return new Dictionary<string, string>
            {
                { EventKey, "OnResume" }
            };
        }
    }
}
