/*
 * Base of all incoming handlers; it stores the matched type string and the received bundle for
 * Invoke to read.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class ReceivedMessageHandlerBase
    {
        public string MessageType { get; }
        public Bundle Message { get; }
        /// <summary>
        /// Bundle key that subclasses read for a message payload, such as the JSON in
        /// ReceivedConfigChangedMessage.
        /// </summary>
        protected const string Value = "Value";

        public ReceivedMessageHandlerBase(string type, Bundle message)
        {
            MessageType = type;
            Message = message;
        }

        public abstract void Invoke();
    }
}
