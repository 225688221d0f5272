/*
 * Drives the full-screen art slideshow off a 10-second polling timer. Each tick checks that the UI
 * is in full screen with slideshow on, loads the category's content list, picks the content to
 * show and hands it to ContentControl.NextSlideShow. The pick depends on how many seconds have
 * passed since the stored slideshow set time, compared with the interval. It follows either list
 * order or a shuffled cycle kept in the shuffle fields across ticks. View-status, power-state and
 * launch-completed events start and stop the timer, and the workability flag records whether a
 * forced start or a forced stop came last. The subclass chosen by the singleton adjusts starting,
 * stopping, interval, content filtering and pre-downloading.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.System.Manager;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class SlideShowControl
    {
        /// <summary>
        /// Null whenever the slideshow is stopped; StartTimer creates a timer only while this is
        /// null, so repeated starts never stack tick handlers.
        /// </summary>
        protected Timer slideShowTimer = null;

        /// <summary>
        /// Category the shuffle cycle was built for; a change here makes the shuffle path discard
        /// its cycle and start over.
        /// </summary>
        protected string currentCategoryID = string.Empty;

        /// <summary>
        /// Size of the content list when the current shuffle cycle began; a different list size
        /// also restarts the cycle.
        /// </summary>
        protected int shuffleContentCount = 0;

        /// <summary>
        /// Content IDs in the order they are played in the current shuffle cycle; the shuffle path
        /// advances a position in this list, not in the content list.
        /// </summary>
        protected List<string> shuffleSlideShowList = new List<string>();

        /// <summary>
        /// Content-list indices already used in the current shuffle cycle; only the keys matter,
        /// and the values are always true.
        /// </summary>
        protected Dictionary<int, bool> shuffleOrderDictionary = new Dictionary<int, bool>();

        /// <summary>
        /// Content whose loading toast was last shown, so a missing image raises the toast once
        /// instead of on every tick.
        /// </summary>
        protected string lastToastPopupContentId = null;

        /// <summary>
        /// Set by a forced StartTimer and cleared by a forced StopTimer; unforced starts from view
        /// or power events only create a timer while this is true, and unforced stops leave it
        /// unchanged.
        /// </summary>
        protected bool workability = false;

        /// <summary>
        /// singleton instance
        /// </summary>
        private static SlideShowControl instance = null;
        public static SlideShowControl Instance
        {
            get
            {
                // Created lazily on first access. Ambient-slideshow-only support picks
                // SlideShowQDControl, otherwise a FRAME lifestyle picks SlideShowFrameControl, and
                // every other model falls back to SlideShowAmbientControl.
                if (instance == null)
                {
                    if (SystemInfoUtil.IsAmbientSlideShowOnlySupport)
                    {
                        ArtLog.E("QD SLIDESHOW");
                        instance = new SlideShowQDControl();
                    }
                    else if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.FRAME)
                    {
                        ArtLog.E("FRAME SLIDESHOW");
                        instance = new SlideShowFrameControl();
                    }
                    else
                    {
                        ArtLog.E("SlideShow unsupported model");
                        instance = new SlideShowAmbientControl();
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// SlideShowControl constructor
        /// </summary>
        protected SlideShowControl()
         {
            ArtLog.E(" Create SlideShow Control ");
            // Creating the instance is what wires the slideshow to view status, power state and UI
            // events.
            ViewControl.Instance.RegisterViewStatusChangedHandler(OnViewStatusChanged);
            Tizen.TV.System.Manager.Deviced.StateChanged += OnPowerStateChangeEvent;
            UIEventManager.Instance.RegisterUIEvent(typeof(SlideShowControl), OnSlideShowControlEvent);
        }

        /// <summary>
        /// start slideshow
        /// </summary>
        /// <param name="forced">set only by forced call(power state or )</param>
        /// <param name="isNewTimer">new timer is created or not</param>
        /// <returns></returns>
        public virtual bool StartTimer(bool forced, out bool isNewTimer)
        {
            ArtLog.E(string.Format("start : {0}, workability : {1}", forced, workability));

            isNewTimer = false;

            if (forced)
            {
                workability = true;
            }

            // Creates a timer only while enabled and when none exists; isNewTimer tells callers
            // whether to reset the set time. The base always returns true, even when nothing
            // started.
            if (workability && slideShowTimer == null)
            {
                // The interval is in milliseconds, so the tick runs every 10 seconds; the
                // slideshow interval itself is checked inside the tick, not by this timer.
                this.slideShowTimer = new Timer(10000);
                this.slideShowTimer.Tick += this.OnSlideShowTimerCallback;
                this.slideShowTimer.Start();

                isNewTimer = true;
            }
            return true;
        }

        /// <summary>
        /// stop slideshow
        /// </summary>
        /// <param name="forced">call only by forced call(power state or setting)</param>
        /// <returns></returns>
        public virtual bool StopTimer(bool forced)
        {
            ArtLog.E("stop");
            // An unforced stop, from a focused view or a power change, pauses the timer but keeps
            // workability, so the matching unforced start can resume it.
            if (forced)
            {
                workability = false;
            }

            if (slideShowTimer != null)
            {
                ArtLog.E(" stop slideshow");
                this.slideShowTimer.Stop();
                this.slideShowTimer.Tick -= this.OnSlideShowTimerCallback;
                this.slideShowTimer.Dispose();
                // Nulling the field lets the next StartTimer create a fresh timer.
                this.slideShowTimer = null;
            }

            return true;
        }

        public virtual bool GetSlideShowContentList(out List<string> contentList, Category cat)
        {
            // Returns false when the lookup fails or yields no IDs, and the tick callback then
            // skips the tick; the selection code later takes a modulo by the list size, so it
            // needs a non-empty list.
            if (DataContent.Instance.GetContentList(out contentList, cat.CategoryID, cat.CategoryType) == false || contentList.Count == 0)
            {
                ArtLog.E("failed to get content list");
                return false;
            }

            if(contentList.Count == 0)
            {
                ArtLog.E("contentList.Count is 0");
                return false;
            }

            return true;
        }

        protected virtual void RequestDownloadNextImage(int nextIndex, long diff, int interval, List<string> list)
        {
        }

        /// <summary>
        /// The tick compares this value with a difference in seconds, so it is used as a count of
        /// seconds.
        /// </summary>
        protected virtual int GetInterval()
        {
            int intervalTime;
            DataAPI.GetSlideShowInterval(out intervalTime);
            return intervalTime;
        }

        /// <summary>
        /// Picks a random index in [0, max) that is neither a key of orderDictionary nor
        /// exceptIndex, redrawing until one is found, and records it; the loop ends only if such an
        /// index exists. With max of 0 or 1 nothing is drawn, and 0 is returned and recorded.
        /// </summary>
        private int GetNextIndex(ref Dictionary<int, bool> orderDictionary, int max, int exceptIndex = -1)
        {
            string dicKeyStringTmp = string.Join(",", orderDictionary);
            ArtLog.I(string.Format("{0} , max : {1} , exceptIndex : {2}", dicKeyStringTmp, max, exceptIndex));

            int setIndex = 0;

            if (max > 1)
            {
                Random randomCreater = new Random();
                //set new index, except count - 1 per loop.
                setIndex = randomCreater.Next(0, max);
                while (orderDictionary.ContainsKey(setIndex) || exceptIndex == setIndex)
                {
                    setIndex = randomCreater.Next(0, max);
                }
                ArtLog.E (string.Format("index({0}),exceptIndex({1})", setIndex, exceptIndex));
            }
            else
            {
                ArtLog.E(string.Format("max({0}) is equal to or less than 1", max));
            }

            // In the max <= 1 case 0 may already be recorded, so it is added only once.
            if (orderDictionary.ContainsKey(setIndex) == false)
            {
                orderDictionary.Add(setIndex, true);
            }

            return setIndex;
        }

        private bool GetNormalSlideShowContentID(out string contentID, SaveFullScreen info, List<string> list, long diff, int interval)
        {
            // Also tracked in normal order because the shuffle path compares against the same
            // field to decide whether to rebuild its cycle.
            if (info.Category.CategoryID != currentCategoryID)
            {
                ArtLog.I(info.Category.CategoryID + ", " + currentCategoryID);
                currentCategoryID = info.Category.CategoryID;
            }

            // Example with 5 items, current content at index 4, interval 30 and diff 35: next is
            // 1, playIndex is (4 + 1) % 5 = 0 and nextIndex is 1, so the list wraps to its start.
            // With diff 10, playIndex stays 4. Content not found in the list restarts at 0.
            int count = list.Count;

            //interval 미만이면 next 는 0, interval 이상이면 next 는 1
            int next = diff < interval ? 0 : 1;

            //리스트에서 현재 컨텐츠 인덱스를 찾는다, 신규 컨텐츠라 못찾으면 0을 쓰고
            int currentIndex = list.FindIndex(x => x == info.Content?.ContentID);

            // 못찾았으면 0, 찾았으면 currentIndex에 next를 더한다
            int playIndex = currentIndex == -1 ? 0 : (currentIndex + next) % count;

            // 찾았으면, 다음 보여줄 인덱스는 playIndex + 1 이고
            int nextIndex = (playIndex + 1) % count;

            ArtLog.E(string.Format("[{0}] diff({1})>= interval({2})?1:0=>next({3})/ currentIndex({4}), playIndex({5}), nextIndex({6}) /  list.Count({7})",
                info.Type, diff, interval, next, currentIndex, playIndex, nextIndex, list.Count));


            if(playIndex >= 0 && list.Count > playIndex)
            {
                contentID = list[playIndex];
                ArtLog.E(string.Format("[true] - playIndex({0}), ContentID({1}) / nextIndex({2}), ContentID({3})",
                    playIndex, list[playIndex], nextIndex, list[nextIndex]));

                // Lets a subclass pre-fetch the image that follows this one; the base does
                // nothing.
                RequestDownloadNextImage(nextIndex, diff, interval, list);

                return true;
            }

            ArtLog.I("[false]");
            contentID = null;
            return false;
        }

        private bool GetShuffleSlideShowContentID(out string contentID, SaveFullScreen info, List<string> list, long diff, int interval)
        {
            ArtLog.I(string.Format("currentCategoryID({0}), info.Category.CategoryID({1}) / slideShowList.Count({2}) / contentCount({3}), list.Count({4})",
                currentCategoryID, info.Category.CategoryID, shuffleSlideShowList.Count, shuffleContentCount, list.Count));

            // Rebuilds the cycle when the category, the list size or an empty cycle shows it is
            // stale. The content now on screen seeds the cycle, so it counts as already played; if
            // it is not in the list, its index is -1 and it still takes the first slot.
            if (info.Category.CategoryID != currentCategoryID || shuffleSlideShowList.Count == 0
                || shuffleContentCount != list.Count)
            {
                //first
                currentCategoryID = info.Category.CategoryID;
                shuffleContentCount = list.Count;
                shuffleOrderDictionary.Clear();
                shuffleSlideShowList.Clear();

                int index = list.FindIndex(x => x == info.Content?.ContentID);
                shuffleOrderDictionary.Add(index, true);
                shuffleSlideShowList.Add(info.Content?.ContentID);
                ArtLog.E(string.Format("[First cycle] {0}, index({1})", info.Content?.ContentID, index));
            }

            //interval 미만이면 next 는 0, interval 이상이면 next 는 1
            int next = diff < interval ? 0 : 1;

            //리스트에서 현재 컨텐츠 인덱스를 찾는다, 신규 컨텐츠라 못찾으면 0을 쓰고
            int currentIndex = shuffleSlideShowList.FindIndex(x => x == info.Content?.ContentID);

            // 못찾았으면 0, 찾았으면 currentIndex에 next를 더한다
            int playIndex = currentIndex == -1 ? 0 : (currentIndex + next) % list.Count;

            // 찾았으면, 다음 보여줄 인덱스는 playIndex + 1 이고
            int nextIndex = (playIndex + 1) % list.Count;

            ArtLog.E(string.Format("[{0}] diff({1})>= interval({2})?1:0=>next({3})/ currentIndex({4}), playIndex({5}), nextIndex({6}) /  list.Count({7})",
            info.Type, diff, interval, next, currentIndex, playIndex, nextIndex, list.Count));

            // playIndex 가 리스트의 처음 
            if (playIndex == 0 && shuffleSlideShowList.Count == list.Count)
            {
                // A full cycle that has wrapped back to position 0 starts a new one. Example with
                // list [A, B, C], cycle [B, C, A], A on screen and diff past the interval:
                // playIndex is (2 + 1) % 3 = 0, so A's list index becomes exceptIndex. The cycle
                // is cleared and a random first item other than A is drawn, so no content plays
                // twice in a row across cycles.
                string lastContentID = shuffleSlideShowList[shuffleSlideShowList.Count - 1];
                int exceptIndex = list.FindIndex(x => x == lastContentID);
                //리셋 및 이전 사이클 마지막 컨텐츠를 찾고 
                shuffleOrderDictionary.Clear();
                shuffleSlideShowList.Clear();

                //다시 시작함.
                int resetStartIndex = GetNextIndex(ref shuffleOrderDictionary, list.Count, exceptIndex);
                shuffleSlideShowList.Add(list[resetStartIndex]);
                ArtLog.E(string.Format("[Next cycle]  previous cycle last content : {0},{1} / {2}, {3}",
                    lastContentID, exceptIndex, list[resetStartIndex], resetStartIndex));

            }

            // Appends one random unplayed item when the cycle is not longer than nextIndex. This
            // also supplies the entry at playIndex when the shown content was the last one in the
            // cycle.
            if (shuffleSlideShowList.Count <= nextIndex)
            {
                //add next content id
                int nextNewIndex = GetNextIndex(ref shuffleOrderDictionary, list.Count);
                string newid = list[nextNewIndex];
                shuffleSlideShowList.Add(newid);
                ArtLog.E(string.Format("[Add next content] ContentID({0}), index({1})", newid, nextNewIndex));
            }

            // The bound is checked against the cycle list, which can be shorter than the content
            // list that playIndex was taken modulo.
            if (playIndex >= 0 && shuffleSlideShowList.Count > playIndex)
            {
                contentID = shuffleSlideShowList[playIndex];
                ArtLog.E(string.Format("[true] playIndex({0}), ContentID({1}) / nextIndex({2})", playIndex, shuffleSlideShowList[playIndex], nextIndex));

                // Passes the cycle list, so nextIndex here is a position in play order.
                RequestDownloadNextImage(nextIndex, diff, interval, shuffleSlideShowList);

                return true;
            }

            contentID = null;
            ArtLog.I("[false]");
            return false;
        }

        private bool GetSlideShowContentID(out string contentID, SaveFullScreen info, List<string> list)
        {
            // Seconds since the stored slideshow set time; Math.Abs keeps a set time in the future
            // from giving a negative gap.
            long diff = Math.Abs(new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds() - info.SlideShowSetTime);

            int interval = GetInterval();

            // A gap of two intervals or more, e.g. 120 seconds with a 60-second interval, resets
            // the set time and skips this tick instead of advancing, so later ticks measure from
            // now.
            if (diff >= interval * 2)
            {
                ArtLog.E(string.Format("diff error : {0}. reset SlideShowSetTime", diff));
                DataAPI.UpdateFullScreenSlideShowSetTime();
                contentID = string.Empty;
                return false;
            }

            // Only the SLIDESHOW full-screen type picks content, and any other type returns false
            // with an empty ID. Shuffle or normal order is read from settings on each tick.
            if (info.Type == SaveFullScreenType.SLIDESHOW)
            {
                SlideShowType ssType = SlideShowType.NORMAL;
                DataAPI.GetSlideShowType(out ssType);
                ArtLog.E(string.Format("{0}", ssType));
                
                if (ssType == SlideShowType.SHUFFLE)
                {
                    return GetShuffleSlideShowContentID(out contentID, info, list, diff, interval);
                }
                else
                {
                    return GetNormalSlideShowContentID(out contentID, info, list, diff, interval);
                }
            }

            contentID = string.Empty;
            return false;
        }

        /// <summary>
        /// slideshow callback
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool OnSlideShowTimerCallback(object source, global::Tizen.NUI.Timer.TickEventArgs e)
        {
            // Every path returns true, which keeps the NUI timer running; each failed check only
            // skips this tick.
            AppUIStatus curStatus = DataAPI.GetUIStatus();
            ArtLog.E("ui status " + curStatus.ToString());

            if (curStatus != AppUIStatus.FULLSCREEN)
            {
                return true;
            }

            SaveFullScreen info;
            bool isSameContent;
            if (DataAPI.GetFullScreenInfo(out info, out isSameContent) == false)
            {
                ArtLog.E("GetFullScreenInfo return false");
                return true;
            }

            if (info.IsSlideShowType() == false)
            {
                ArtLog.E("Slideshow is off");
                return true;
            }

            List<string> contentList;
            if (GetSlideShowContentList(out contentList, info.Category) == false)
            {
                ArtLog.E("SlideShow Fail");
                return true;
            }

            string contentID;
            if (GetSlideShowContentID(out contentID, info, contentList) == false)
            {
                ArtLog.E("GetSlideShowContent return false");
                return true;
            }

            Content content;
            if (DataAPI.GetContentItem(out content, contentID) == false)
            {
                ArtLog.E("GetContentItem return false");
                return true;
            }

            // Ambient content needs no image file. Other content whose image is missing triggers a
            // download and skips the switch, so a later tick retries once the file exists.
            if (content.IsAmbientContentType() == false && File.Exists(content.ImagePath) == false)
            {
                ArtLog.E("not downloaded yet " + content.ContentID);
                CommandTask.RequestCommand("ArtServerManager", new ServerDownloadImageCommand(content));

                ArtLog.E("lastToastPopupContentId = " + lastToastPopupContentId + ", content id = " + content.ContentID);
                // Shows the loading toast once per content ID while the same content stays
                // missing.
                if (lastToastPopupContentId != content.ContentID)
                {
                    ArtLog.E("Need to Show Popup.");
                    ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = ArtAppTextResources.Resources.TV_SID_FRAME_CANOV_LOADING_SLIDESHOW_NW_SPEED }), false);
                    lastToastPopupContentId = content.ContentID;
                }
                return true;
            }

            // Skips when the pick is already on screen, e.g. while diff is below the interval in
            // normal order.
            if (info.Content?.ContentID == content.ContentID)
            {
                ArtLog.I("same, no need to change." + info.Content?.ContentID);
                return true;
            }

            ArtLog.E(string.Format("[ NextSlideShow ] =>CategoryID({0}), ContentID({1}),({2}),P({3}), ({4})",
                info.Category.CategoryID, content.ContentID , content.MatteType,content.PortraitMatteType , PanelInfo.CurrentRotation));

            RequestFullScreenType type = RequestFullScreenType.SLIDESHOW;

            // A visible focused view blocks the switch even though the timer still ticks;
            // OnViewStatusChanged also stops the timer in that case.
            if (ViewControl.Instance.IsVisibleFocusedViewExist() == true)
            {
                ArtLog.E("block slide show.");
                return true;
            }

            RequestFullScreen req = new RequestFullScreen(info.Category, content, FullScreenRequester.LAUNCH, type, content.ImagePath, null, -1);
            ContentControl.Instance.NextSlideShow(req);
            return true;
        }

        /// <summary>
        /// when view status is changed, called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewStatusChanged(object sender, System.EventArgs e)
        {
            // Focused views drive unforced stop and start: the timer pauses while one is visible
            // and resumes when none is, but only if workability is still set.
            if (ViewControl.Instance.IsVisibleFocusedViewExist())
            {
                StopTimer(false);
                return;
            }

            bool isNewTimer;
            if (StartTimer(false, out isNewTimer))
            {
                // A newly created timer resets the set time, so the interval is counted from the
                // resume, not from before the pause.
                if (isNewTimer)
                {
                    ArtLog.E("(Reset slideshow time)");
                    DataAPI.UpdateFullScreenSlideShowSetTime();
                }
            }
        }

        private void OnSlideShowControlEvent(object sender, UIEventArgs e)
        {
            ArtLog.E(string.Format("check slide show. event type : {0}", e.EventType));

            // Only a successful content launch forces the slideshow on and sets workability; other
            // event types and failed launches are ignored.
            if (e.EventType == UIEventType.LaunchContentCompleted)
            {
                LaunchContentCompletedEventArgs eventArgs = e as LaunchContentCompletedEventArgs;
                if (eventArgs != null)
                {
                    if (eventArgs.Result == ErrorDefine.ErrorType.SUCCESS)
                    {
                        ArtLog.E("start slide show ");
                        ScreenSaverControl.Instance.Reset();
                        bool isNewTimer;
                        StartTimer(true, out isNewTimer);
                    }
                }
            }
        }
        private void OnPowerStateChangeEvent(object sender, PowerStateChangedEventArgs arg)
        {
            PowerState prevPowerState = arg.PrevState;
            PowerState curPowerState = arg.CurState;

            AmbientMode prevAmbientMode = arg.PrevMode;
            AmbientMode curAmbientMode = arg.CurMode;

            AmbientModeType curAmbientModeType = Deviced.GetAmbientModeType();

            // Only power state transitions act; a change of ambient mode alone is logged and
            // ignored.
            var isChanged = !(prevPowerState == curPowerState);

            ArtLog.E(string.Format("(power) {0} -> {1} (ambient) {2} -> {3}, (ambient type) {4}",
                prevPowerState, curPowerState, prevAmbientMode, curAmbientMode, curAmbientModeType));

            if(isChanged)
            {
                // Entering Active resumes with an unforced start and any other state pauses with
                // an unforced stop, so workability is kept either way. Unlike OnViewStatusChanged,
                // this path does not reset the set time.
                if (curPowerState == PowerState.Active)
                {
                    bool isNewTimer;
                    StartTimer(false, out isNewTimer);
                }
                else
                {
                    StopTimer(false);
                }
            }
        }
    }
}
