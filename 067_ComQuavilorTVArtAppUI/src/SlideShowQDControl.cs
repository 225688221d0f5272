using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Slideshow for ambient-only models: forces normal order, fixes the interval at 60 s and
    /// switches the screen saver off while it runs.
    /// </summary>
    internal class SlideShowQDControl : SlideShowControl
    {
        private const int Interval = 60;

        internal SlideShowQDControl()
        {
            //slideshow type normal
            CommandTask.QuickRequestCommand(
                DataAPI.DataCommand,
                new DataSetSlideShowTypeCommand(SlideShowType.NORMAL));
        }

        /// <summary>
        /// start slideshow
        /// </summary>
        /// <param name="forced">set only by forced call(power state or )</param>
        /// <param name="isNewTimer">new timer is created or not</param>
        /// <returns></returns>
        public override bool StartTimer(bool forced, out bool isNewTimer)
        {
            ArtLog.E(string.Format("start : {0}", forced));

            base.StartTimer(forced, out isNewTimer);

            if (this.slideShowTimer != null)
            {
                ArtLog.E(" slideshow is working ");
                // The screen saver is turned off only while a timer is running.
                ScreenSaverControl.Instance.Deactivate();

                return true;
            }
            return false;
        }

        /// <summary>
        /// stop slideshow
        /// </summary>
        /// <param name="forced">call only by forced call(power state or setting)</param>
        /// <returns></returns>
        public override bool StopTimer(bool forced)
        {
            ArtLog.E("stop");

            base.StopTimer(forced);

            // The screen saver is re-enabled on every stop, even when no timer was running.
            ScreenSaverControl.Instance.Activate();

            return true;
        }

        protected override int GetInterval()
        {
            return Interval;
        }
    }
}
