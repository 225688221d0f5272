/*
 * Frame-model slideshow: StartTimer reports whether a timer is running, the content list drops
 * items that do not support slideshow, and the next item's image is downloaded ahead of time.
 */
using Com.Quavilor.TV.ArtApp;
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal sealed class SlideShowFrameControl : SlideShowControl
    {
        private const int IntervalThreshold = 60;

        internal SlideShowFrameControl()
        {
        }

        /// <summary>
        /// Returns true whenever a timer exists, whether new or already running, and false when
        /// workability kept the base from creating one.
        /// </summary>
        public override bool StartTimer(bool forced, out bool isNewTimer)
        {
            base.StartTimer(forced, out isNewTimer);

            ArtLog.E(string.Format("start : {0}", forced));

            if (this.slideShowTimer != null)
            {
                ArtLog.E(" slideshow is working ");

                return true;
            }

            return false;
        }

        public override bool GetSlideShowContentList(out List<string> contentList, Category cat)
        {
            if (DataContent.Instance.GetContentList(out contentList, cat.CategoryID, cat.CategoryType) == false || contentList.Count == 0)
            {
                ArtLog.E("failed to get content list");
                return false;
            }

            // remove unavailable contents for slideshow
            contentList.RemoveAll(x => {
                // IDs whose item lookup fails stay in the list; only items that are found and do
                // not support slideshow are removed.
                Content c;
                return DataAPI.GetContentItem(out c, x) && !c.IsSupportSlideshow();
                });

            if (contentList.Count == 0)
            {
                ArtLog.E("contentList.Count is 0");
                return false;
            }

            return true;
        }

        protected override void RequestDownloadNextImage(int nextIndex, long diff, int interval, List<string> list)
        {
            base.RequestDownloadNextImage(nextIndex, diff, interval, list);
            // pre download image for next content

            Content next;
            // With an interval of 60 seconds or more, pre-download waits until more than 60
            // seconds have passed: with interval 300, diff 45 skips and diff 90 requests. Shorter
            // intervals always request. The image is fetched only when its file is missing.
            if ((interval >= IntervalThreshold ? diff > IntervalThreshold : true)
                && nextIndex >= 0 && list.Count > nextIndex
                && DataAPI.GetContentItem(out next, list[nextIndex]))
            {
                if (File.Exists(next.ImagePath) == false)
                {
                    ArtLog.E(string.Format("pre-download for next index({0}), ContentID({1})", nextIndex, list[nextIndex]));

                    CommandTask.RequestCommand("ArtServerManager", new ServerDownloadImageCommand(next));
                }
            }
        }
    }
}
