/*
 * Builds a MusicFeasibility message from the external player state.
 */
using Tizen.Applications;

using Com.Quavilor.TV.ArtApp.DataManagement;

using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SendingExPlayerStatusChangedMessage : SendingMessageItemsGenerator
    {
        public SendingExPlayerStatusChangedMessage(ContentMessageTypes messageType) : base(messageType) { }

        public override Dictionary<string, string> GenerateMessageItems(string value)
        {
            // The value is inverted: ExPlayerRunning sends "false", meaning music is not feasible,
            // and ExPlayerStopped sends "true".
            string valueKeyword = MessageType == ContentMessageTypes.ExPlayerRunning ? "false" : "true";
            return new Dictionary<string, string>
            {
                { EventKey, "MusicFeasibility" },
                { ValueKey, valueKeyword }
            };
        }
    }
}
