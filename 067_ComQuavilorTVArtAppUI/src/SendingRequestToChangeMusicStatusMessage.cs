/*
 * Builds a MusicStatus message whose Value depends on the type given at construction:
 * RequestPlayMusic yields RequestPlay, and any other type yields RequestStop. The value argument
 * is not used.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingRequestToChangeMusicStatusMessage : SendingMessageItemsGenerator
    {
        public SendingRequestToChangeMusicStatusMessage(ContentMessageTypes messageType) : base(messageType)
        {
        }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            string status = MessageType == ContentMessageTypes.RequestPlayMusic ? "RequestPlay" : "RequestStop";

            return new Dictionary<string, string>
            {
                { EventKey, "MusicStatus" },
                { ValueKey, status }
            };
        }
    }
}
