/*
 * Forwards the content app's intensity change result to BixbyActionBase as a
 * ChangeIntensityEventArgs holding a success flag and an error kind.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedIntensityChangedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedIntensityChangedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            // ChangeIntensitySuccess, and any other string, keeps success true with a null
            // errorType; the two fail strings give "max" or "min".
            bool success = true;
            string errorType = null;
            if (MessageType == "ChangeIntensityFailMax")
            {
                success = false;
                errorType = "max";
            }
            else if (MessageType == "ChangeIntensityFailMin")
            {
                success = false;
                errorType = "min";
            }

            ArtLog.E?.Invoke($"SendEvent to BixbyActionHandler. [{success}({errorType})]");

            UIEventManager.Instance.SendEvent(new ChangeIntensityEventArgs(success, errorType), typeof(BixbyActionBase));
        }
    }
}
