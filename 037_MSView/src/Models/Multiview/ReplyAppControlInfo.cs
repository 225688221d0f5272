using Tizen.Applications;

namespace MSView.Models.Multiview
{
    /// <summary>
    /// An app control that waits for its reply (a casting request): kept until the launch it asked
    /// for is done, then answered once.
    /// </summary>
    public class ReplyAppControlInfo
    {
        private ReceivedAppControl request = null;

        public bool IsSet => request != null;

        public void SetReplyAppControlInfo(ReceivedAppControl appControl)
        {
            request = appControl;
        }

        /// <summary>Replies to the kept request with the result; nothing is sent when none is kept.</summary>
        public void ReplyToLaunchRequest(AppControlReplyResult result)
        {
            if (request == null)
            {
                return;
            }
            request.ReplyToLaunchRequest(new AppControl(), result);
        }

        public void Clear()
        {
            request = null;
        }
    }
}
