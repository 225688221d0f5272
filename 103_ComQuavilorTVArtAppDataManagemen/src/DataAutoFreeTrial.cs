/*
 * Decides whether a full-screen request should show a free-trial membership prompt, and which one.
 * GetAutoFreeTrialMessage checks the request, drops excluded cases, and reads the stored trial
 * status from preferences as JSON. It then returns either a before-trial offer, taken from the
 * database or built from resources, or a time-based message from the database. That message is
 * filtered by its type and by whether it was already shown in the current display cycle. The only
 * shared state is the singleton Instance and the preference entry; every failure is logged and
 * reported as false with a null message.
 */
using ArtAppTextResources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static Com.Quavilor.TV.ArtApp.DataManagement.ServerDefine;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataAutoFreeTrial
    {
        /// <summary>
        /// Single shared instance; the class holds no fields, so all state lives in preferences and
        /// the database.
        /// </summary>
        public static DataAutoFreeTrial Instance { get; } = new DataAutoFreeTrial();


        /// <summary>
        /// Returns true when the preference was parsed or was absent; false only when an exception
        /// occurred, such as malformed JSON during deserialization.
        /// </summary>
        internal bool GetAutoFreeTrialStatus(out AutoFreeTrialInfo info)
        {
            // Assigned before the try so the out parameter is set on every path, including the
            // exception path.
            info = new AutoFreeTrialInfo();

            try
            {
                string autoFreeTrialStatusString;
                if (PreferenceUtil.GetPreference(PreferenceKeyDefine.AutoFreeTrialStatus, out autoFreeTrialStatusString) && !String.IsNullOrEmpty(autoFreeTrialStatusString))
                {
                    ArtLog.I(autoFreeTrialStatusString);
                    info = JsonConvert.DeserializeObject<AutoFreeTrialInfo>(autoFreeTrialStatusString);
                }
                else
                {
                    // A missing or empty preference counts as "no trial running, none available"
                    // and is still a success.
                    info.IsAutoFreeTrialString = "No";
                    info.AutoFreeTrialAvailable = "No";
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            // Reached only after an exception, with info left as whatever was assigned before the
            // throw.
            return false;
        }

        /// <summary>
        /// True only when the status was read and reports an active trial; a failed read yields
        /// false.
        /// </summary>
        internal bool IsAutoFreeTrialStatus()
        {
            bool isSubscriber = false;

            AutoFreeTrialInfo info;
            if (GetAutoFreeTrialStatus(out info))
            {
                isSubscriber = info.IsAutoFreeTrial();
            }
            ArtLog.I($"IsAutoFreeTrialStatus ({isSubscriber}) {info}");

            return isSubscriber;
        }

        /// <summary>
        /// Exclusion filter: personal-photo and favorite slideshows, my-photo or ambient single
        /// content, active subscribers and shop mode never get the prompt. It relies on
        /// CheckInputData having ensured that Category or Content is non-null for the request type.
        /// </summary>
        private bool ShowsAutoFreeTrialMessage(RequestFullScreen info)
        {
            if (info.Type == RequestFullScreenType.SlideShow)
            {
                if (info.Category.CategoryType == "C_MYPHOTOS")
                {
                    ArtLog.I($"(false) [SlideShow][{info.Category.CategoryID}] MyPhotos!");
                    return false;
                }
                if (info.Category.CategoryType == "C_FAVORITE")
                {
                    ArtLog.I($"(false) [SlideShow][{info.Category.CategoryID}] Favorite!");
                    return false;
                }
            }
            else if (info.Type == RequestFullScreenType.Full)
            {
                if (info.Content.IsMyPhotoContentType() || info.Content.IsAmbientContentType())
                {
                    ArtLog.I($"(false) [Full][{info.Content.ContentID}] ContentType({info.Content.ContentType})!");
                    return false;
                }
            }

            bool isSubscribing;
            // Only a successful read reporting a subscription excludes the prompt; if the read
            // fails, the flow continues.
            if (DataManager.Instance.GetSubscribeStatus(out isSubscribing) && isSubscribing)
            {
                ArtLog.I($"(false) Subscribing!");
                return false;
            }

            if (VconfKeyUtil.GetShopMode())
            {
                ArtLog.I($"(false) ShopMode!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Consulted only in the before-trial branch; true suppresses the start-trial offer for
        /// content that needs no purchase.
        /// </summary>
        private bool IsFreeArtStoreContent(RequestFullScreen info)
        {
            if (info.Type == RequestFullScreenType.Full)
            {
                if (!info.Content.IsNeedPurchase())
                {
                    ArtLog.I($"(true)[Full][{info.Content.ContentID}][{info.Content.ContentType}], BillingType({ info.Content.GetBillingType()}), NeedPurchase({info.Content.IsNeedPurchase()})");
                    return true;
                }
            }
            else if (info.Type == RequestFullScreenType.SlideShow)
            {
                // The default full-screen category always counts as free. FreeCollection or
                // C_SAM_CATEGORY slideshows count as free only while SSO is logged in.
                if (info.Category.CategoryID == DataFullScreen.DefaultFullScreenCategoryID ||
                    ((info.Category.DynamicType == ServerDefine.DynamicType.FreeCollection ||
                    info.Category.CategoryType == "C_SAM_CATEGORY") && SSOControl.Instance.IsSSOLoginStatus()))
                {
                    ArtLog.I($"(true)[SlideShow][{info.Category.CategoryID}][{info.Category.CategoryType}][{info.Category.DynamicType}] ");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Guarantees that later code can dereference Content for Full and Category for SlideShow;
        /// any other request type is rejected.
        /// </summary>
        private bool CheckInputData(RequestFullScreen info)
        {
            if (info == null)
            {
                ArtLog.I("info is null");
                return false;
            }

            if (info.Type == RequestFullScreenType.Full)
            {
                if (info.Content == null || string.IsNullOrEmpty(info.Content.ContentID))
                {
                    ArtLog.I($"[Full] Content is null");
                    return false;
                }
            }
            else if (info.Type == RequestFullScreenType.SlideShow)
            {
                if (info.Category == null || string.IsNullOrEmpty(info.Category.CategoryID))
                {
                    ArtLog.I($"[SlideShow] CategoryID is null");
                    return false;
                }
            }
            else
            {
                ArtLog.I($"not support type({info.Type})");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only with a non-null message. The order matters: input validation must
        /// precede every dereference, and exclusions run before any status or database lookup.
        /// </summary>
        internal bool GetAutoFreeTrialMessage(out AutoFreeTrialMessage message, RequestFullScreen info)
        {
            message = null;
            try
            {
                if (!CheckInputData(info))
                {
                    return false;
                }
                // Null-conditional access, because only the member matching the request type is
                // known to be non-null.
                ArtLog.I($"{info.Type}/{info.Category?.CategoryID}/{info.Category?.CategoryType}/{info.Category?.DynamicType}/{info.Content?.ContentID}");

                if (!ShowsAutoFreeTrialMessage(info))
                {
                    return false;
                }

                AutoFreeTrialInfo status;
                if (!GetAutoFreeTrialStatus(out status))
                {
                    ArtLog.I($"(false) GetAutoFreeTrialStatus false! {status}");
                    return false;
                }
                ArtLog.I(status.ToString() ?? "");

                // A trial that is available but not yet started gets the before-trial offer. A
                // running or ended trial, or one that was never available, falls through to the
                // time-based messages.
                if (status.IsAutoFreeTrialAvailable() && !status.IsAutoFreeTrial())
                {                    
                    if (IsFreeArtStoreContent(info))
                    {
                        return false;
                    }

                    // A stored before-trial message wins; the built-in default is used only when
                    // the database has none, so this branch always returns true.
                    if (!DBControl.Instance.GetAutoFreeTrialMessage(out message, MessageType.BeforeTrial))
                    {
                        GetDefaultBeforeTrialMessage(out message);
                    }
                    ArtLog.I($"(true) {message}");
                    return true;
                }

                // currentUTC and startUTC feed both the database lookup and the cycle arithmetic,
                // so they must share the same units.
                long currentUTC = DataUtil.GetUtcDateTimeSeconds();
                long startUTC = status.GetAutoFreeTrialStartTime();
                if (!DBControl.Instance.GetAutoFreeTrialMessage(out message, currentUTC, startUTC))
                {
                    return false;
                }

                // Drops messages whose type does not fit the current trial state, so a stale
                // database entry cannot show.
                if (!IsValidMessageType(status, message.MessageType))
                {
                    ArtLog.I($"IsValidMessageType false!");
                    message = null;
                    return false;
                }

                if (IsValidAutoFreeTrialMessage(message, currentUTC, startUTC))
                {
                    // The cast to int truncates any value outside the int range.
                    message.CurrentUTC = (int)currentUTC;

                    ArtLog.I($"(true) currentUTC({currentUTC}){message}");
                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            message = null;
            return false;
        }

        /// <summary>
        /// None and DuringTrial1 are always rejected. DuringTrial2/3 require an active trial,
        /// AfterTrial1/2 require a non-active one, and any other type passes.
        /// </summary>
        private bool IsValidMessageType(AutoFreeTrialInfo status, MessageType messageType)
        {
            if (messageType == MessageType.None || messageType == MessageType.DuringTrial1)
            {
                ArtLog.I($"invaild messageType({messageType})");
                return false;
            }
            bool isAutoFreeTrial = status.IsAutoFreeTrial();
            ArtLog.I($"messageType({messageType}) isAutoFreeTrial({isAutoFreeTrial})");
            if (messageType == MessageType.DuringTrial2 || messageType == MessageType.DuringTrial3)
            {
                if (!isAutoFreeTrial) 
                {
                    return false;
                }
            }

            if (messageType == MessageType.AfterTrial1 || messageType == MessageType.AfterTrial2)
            {
                if (isAutoFreeTrial)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Limits each message to one showing per cycle. Cycles are counted from the trial start
        /// plus the message's StartDate offset, in steps of Interval.
        /// </summary>
        private bool IsValidAutoFreeTrialMessage(AutoFreeTrialMessage message, long currentUTC, long startUTC)
        {
            if (message == null)
            {
                ArtLog.E($"No message in current UTC({currentUTC})");
                return false;
            }

            long start = startUTC + message.StartDate;
            // Example: start 1000, Interval 86400. Current time 91000 gives cycle (90000/86400)+1
            // = 2; LastShownDate 50000 gives (49000/86400)+1 = 1. The cycles differ, so the
            // message is shown.
            if (GetCurrentCycle(currentUTC, start, message.Interval) == GetCurrentCycle(message.LastShownDate, start, message.Interval))
            {
                ArtLog.E($"Already message is shown in this cycle. Current UTC :{currentUTC}, Most recent date : {message.LastShownDate}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Integer division truncates toward zero. An interval of zero throws
        /// DivideByZeroException, which the caller's catch turns into false.
        /// </summary>
        private long GetCurrentCycle(long currentDate, long startDate, int interval)
        {
            return ((currentDate - startDate) / interval) + 1;
        }

        /// <summary>
        /// Built-in fallback offer: three resource text lines, three matching thumbnails, and a
        /// single button that fires the FreeTrialStart event. SubTitle is left empty.
        /// </summary>
        private void GetDefaultBeforeTrialMessage(out AutoFreeTrialMessage message)
        {
            List<string> messageList = new List<string>();
            messageList.Add(DataUtil.GetString(Resources.TV_SID_ARTSTORE_CCNOV_FOR_USING_MEMBERSHIP_FREE_TRIAL_MSG_2));
            messageList.Add(DataUtil.GetString(Resources.TV_SID_ARTSTORE_CCNOV_FOR_USING_MEMBERSHIP_FREE_TRIAL_MSG_3));
            messageList.Add(DataUtil.GetString(Resources.TV_SID_ARTSTORE_CCNOV_FOR_USING_MEMBERSHIP_FREE_TRIAL_MSG_4));

            List<string> thumbnailPath = new List<string>();
            thumbnailPath.Add(Config.GetResourcePath("art/lifestyle_img_start_free_trial_01.webp"));
            thumbnailPath.Add(Config.GetResourcePath("art/lifestyle_img_start_free_trial_02.webp"));
            thumbnailPath.Add(Config.GetResourcePath("art/lifestyle_img_start_free_trial_03.webp"));

            List<AutoFreeTrialMessage.AutoFreeTrialButton> buttonInfo = new List<AutoFreeTrialMessage.AutoFreeTrialButton>();
            buttonInfo.Add(new AutoFreeTrialMessage.AutoFreeTrialButton()
            {
                Title = DataUtil.GetString(Resources.TV_SID_ARTSTORE_CCNOV_TRY_IT_FREE),
                EventTypeString = ServerDefine.AutoFreeTrialEventType.FreeTrialStart
            });

            message = new AutoFreeTrialMessage()
            {
                Title = DataUtil.GetString(Resources.TV_SID_ARTSTORE_CCNOV_START_FREE_TRIAL_MEMBERSHIP), 
                SubTitle = "",
                MessageList = messageList,
                ThumbnailPath = thumbnailPath,
                ButtonInfo = buttonInfo
            };
        }
    }
}
