/*
 * Stores a slide-show interval when the command is built. On Execute it logs the interval and
 * passes it to the DataFullScreen singleton. ToString reports only the managed ID of the calling
 * thread.
 */
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSetSlideShowIntervalCommand : CommandBase
    {
        private readonly int interval = 0;

        public DataSetSlideShowIntervalCommand(int interval)
        {
            this.interval = interval;
        }

        public override void Execute()
        {
            ArtLog.I?.Invoke($"interval: {interval}");
            // No range check is done here, so zero or negative values are forwarded as given.
            DataFullScreen.Instance.SetSlideShowInterval(interval);
        }

        public override string ToString()
        {
            return "thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
