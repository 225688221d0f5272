/*
 * Stops the running slideshow through DataFullScreen and then broadcasts, via the IoT server
 * control, a slideshow-changed event whose first value is "off" and whose remaining values are
 * empty.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataCancelSlideshowCommand : CommandBase
    {
        public override void Execute()
        {
            ArtLog.E("cancel");
            DataFullScreen.Instance.CancelSlideshow();
            // The broadcast is sent after the cancel call returns.
            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSlideshowChanged("off", "", "", string.Empty));
        }

        public override string ToString()
        {
            return "DataCancelSlideshowCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
