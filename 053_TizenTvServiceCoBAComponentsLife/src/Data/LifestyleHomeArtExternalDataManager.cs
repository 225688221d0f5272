/*
 * Keeps art-service data pushed in from other modules (mediator info, auto free trial info and a
 * free trial message) and answers UI questions from it: mediator text, remaining trial days text,
 * whether an SSO popup must be forced and whether a section's slideshow may play. The setters
 * store references that the getters and the vconf callback read later, so until they are called
 * the getters fall back to null, empty or false. The constructor subscribes to the home current
 * category vconf key. When that key becomes the art category and the trial message conditions
 * hold, a message box is built and shown five seconds later on a background task.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using System.Globalization;
using Tizen.TV.System;
using System.Linq;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    /// <summary>
    /// Get data from external modules
    /// </summary>
    internal class LifestyleHomeArtExternalDataManager : Singleton<LifestyleHomeArtExternalDataManager>
    {
        /// <summary>
        /// Only its Info text is read, by GetMediatorInfoText.
        /// </summary>
        private MediatorInfo mediatorInfo;
        /// <summary>
        /// Read by the trial days, SSO popup, slideshow and message checks; null makes each of them
        /// fall back to empty or false, except the slideshow check, which continues without it.
        /// </summary>
        private AutoFreeTrialInfo autoFreeTrailInfo;
        /// <summary>
        /// Read only by the art category callback path, which uses its type, dates, interval,
        /// frequency, title, first message and buttons.
        /// </summary>
        private AutoFreeTrialMessage autoFreeTrailMessage;

        /// <summary>
        /// Private, so the Singleton base creates the single instance and the callback is
        /// registered once.
        /// </summary>
        private LifestyleHomeArtExternalDataManager()
        {
            Vconf.NotifyKeyChanged(CommonVconfKeys.HOME_CURRENT_CATEGORY, HomeCurrentPageChangedCallback, IntPtr.Zero);
        }
        /// <summary>
        /// Unregisters the same callback delegate registered in the constructor.
        /// </summary>
        ~LifestyleHomeArtExternalDataManager()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.HOME_CURRENT_CATEGORY, HomeCurrentPageChangedCallback);
        }

        /// <summary>
        /// Replaces the stored reference; passing null clears it.
        /// </summary>
        public void SetMediatorInfo(MediatorInfo mediatorInfo)
        {
            this.mediatorInfo = mediatorInfo;
        }

        public void SetAutoFreeTrailInfo(AutoFreeTrialInfo autoFreeTrailInfo)
        {
            this.autoFreeTrailInfo = autoFreeTrailInfo;
        }

        public void SetAutoFreeTrailMessage(AutoFreeTrialMessage autoFreeTrailMessage)
        {
            this.autoFreeTrailMessage = autoFreeTrailMessage;
        }

        /// <summary>
        /// Null until SetMediatorInfo has been given a non-null object.
        /// </summary>
        public string GetMediatorInfoText()
        {
            return this.mediatorInfo?.Info;
        }

        /// <summary>
        /// Returns the localized free trial days text with the remaining whole days, or empty when
        /// subscribed, when no usable trial info exists, or when now is outside the trial window.
        /// </summary>
        public string GetMembershipFreeTrailDays()
        {
            if (MemberShipStateManager.GetInstance().IsArtSubscribed)
            {
                FSLogger.ErrorC("This Account Already Be Subscribed!");
                return string.Empty;
            }

            if (this.autoFreeTrailInfo == null)
            {
                return string.Empty;
            }

            // The flag is compared with the exact string "No"; any other non-empty value counts as
            // a trial.
            if (String.IsNullOrEmpty(this.autoFreeTrailInfo.IsAutoFreeTrialString) ||
                this.autoFreeTrailInfo.IsAutoFreeTrialString == "No" ||
                String.IsNullOrEmpty(this.autoFreeTrailInfo.StartTime) ||
                String.IsNullOrEmpty(this.autoFreeTrailInfo.EndTime))
            {
                FSLogger.ErrorC("NO Avaliable Free Trail Info!");
                return string.Empty;
            }

            long currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            try
            {
                long startTime;
                // A failed parse leaves the value 0, so an unparsable end time puts now past the
                // end and the result is empty.
                long.TryParse(this.autoFreeTrailInfo.StartTime, NumberStyles.Any, CultureInfo.InvariantCulture, out startTime);
                long endTime;
                long.TryParse(this.autoFreeTrailInfo.EndTime, NumberStyles.Any, CultureInfo.InvariantCulture, out endTime);
                FSLogger.ErrorC("GetMembershipFreeTrailDays  StartTime : %d1  EndTime : %d2  CurrentTime: %d3", startTime, endTime, currentTime);

                // Both bounds are exclusive, so the exact start or end second gives an empty
                // result.
                if (currentTime > startTime && currentTime < endTime)
                {
                    // Integer division truncates and the increment counts a partial day as a whole
                    // one, e.g. 90000 seconds left gives 90000 / 86400 = 1, then 2 days.
                    int remainDays = (int)((endTime - currentTime) / (24 * 3600));
                    remainDays++;

                    FSLogger.ErrorC("GetMembershipFreeTrailDays   remainDays : %d1", remainDays);
                    // The resource text is expected to carry a "{0}" placeholder for the day
                    // count.
                    return ResourceHelper.GetText(ResourceHelper.TextType.FreeTrailDays).Replace("{0}", remainDays.ToString());
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("GetMembershipFreeTrailDays  %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks run in order and the first match returns false; it returns true only for a
        /// logged-out non-member whose trial info exists, whose auto trial is not running but is
        /// available, and whose shop mode is not 1.
        /// </summary>
        public bool IsSSOPopupEnforce()
        {
            if (Sso.Sso.GetLoginStatus() == (int)Sso.Sso.LoginStatus.ON)
            {
                FSLogger.DebugC("SSO state -> On");
                return false;
            }
            
            if (MemberShipStateManager.GetInstance().MemberShipStatus == "member")
            {
                FSLogger.DebugC("MemberShipStatus -> MemberShip");
                return false;
            }

            if (this.autoFreeTrailInfo == null)
            {
                return false;
            }

            if (this.autoFreeTrailInfo.IsAutoFreeTrial())
            {
                FSLogger.DebugC("AutoFreeTrial is working!");
                return false;
            }

            if (!this.autoFreeTrailInfo.IsAutoFreeTrialAvailable())
            {
                FSLogger.DebugC("AutoFreeTrial is not available!");
                return false;
            }

            int shopMode;
            // The return value of GetInt is not checked; only a read value of 1 counts as shop
            // mode.
            Vconf.GetInt(CommonVconfKeys.SHOP_MODE, out shopMode);
            if (shopMode == 1)
            {
                FSLogger.DebugC("shopMode -> On");
                return false;
            }

            FSLogger.ErrorC("IsSSOPopupEnforce -->> TRUE");
            return true;
        }


        /// <summary>
        /// Decides whether a section's slideshow plays; forceSSOLogin is set true only on some
        /// false results, telling the caller to show the SSO login instead.
        /// </summary>
        public bool IsSlideShowEnable(string sectionID, string sectionDynamicType, out bool forceSSOLogin)
        {
            forceSSOLogin = false;

            if (this.autoFreeTrailInfo != null && this.autoFreeTrailInfo.IsAutoFreeTrial())
            {
                FSLogger.ErrorC("AutoFreeTrail is working!");
                return true;
            }

            // Read once and reused by every later branch.
            bool isSsoLogin = Sso.Sso.GetLoginStatus() == (int)Sso.Sso.LoginStatus.ON;
            if (MemberShipStateManager.GetInstance().MemberShipStatus == "member" && isSsoLogin)
            {
                return true;
            }

            // The default category plays regardless of login or membership once the running-trial
            // and member checks have passed.
            if (sectionID == "DEFAULT_CATEGORY")
            {
                return true;
            }

            // Free collections play when logged in or in shop mode; otherwise only regions without
            // Art Store or with the China service force login here, and the rest fall through to
            // the trial checks.
            if (sectionDynamicType == "free_collection")
            {
                if (isSsoLogin)
                {
                    return true;
                }

                int shopMode;
                Vconf.GetInt(CommonVconfKeys.SHOP_MODE, out shopMode);
                if (shopMode == 1)
                {
                    return true;
                }

                if (ProductUtil.GetInstance().IsSupportedArtAppChinaService ||
                    !MemberShipStateManager.GetInstance().ArtStoreSupport)
                {
                    //just sso popup
                    forceSSOLogin = true;
                    FSLogger.ErrorC("Free collection, and also not shop mode, and region : Art Store not support region or China Mainland");
                    return false;
                }
            }

            // An available but not running trial plays only for logged-in users; logged-out users
            // are pushed to login.
            if (this.autoFreeTrailInfo != null && this.autoFreeTrailInfo.IsAutoFreeTrialAvailable())
            {
                FSLogger.DebugC("AutoFreeTrial is available!");

                if (isSsoLogin)
                {
                    return true;
                }



                forceSSOLogin = true;
                return false;
            }


            // Logged-out users end up forced to login; logged-in users with no member status and
            // no available trial get false without the flag.
            if (!isSsoLogin)
            {
                forceSSOLogin = true;
                return false;
            }

            return false;
        }

        /// <summary>
        /// True when any button of the message carries the "login" event type.
        /// </summary>
        private bool FreeTrailLoginEvent(AutoFreeTrialMessage message)
        {
            foreach(var info in message.ButtonInfo)
            {
                if (info.EventTypeString == "login")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gate for the art category message box; every check must pass, and the local cache has
        /// the last word on showing.
        /// </summary>
        private bool NeedShowFreeTrailMessage()
        {
            if (this.autoFreeTrailMessage == null||
                this.autoFreeTrailMessage.MessageType != MessageType.DuringTrial1)
            {
                return false;
            }

            if (this.autoFreeTrailInfo == null)
            { 
                return false;
            }

            if(MemberShipStateManager.GetInstance().IsArtSubscribed)
            {
                FSLogger.ErrorC("This Account Already Be Subscribed!");
                return false;
            }

            // Only the "free_trial" membership status may see this message.
            if(MemberShipStateManager.GetInstance().MemberShipStatus != "free_trial")
            {
                FSLogger.ErrorC("Not free trial case!");
                return false;
            }

            // A message offering login is pointless when the user is already logged in.
            if(FreeTrailLoginEvent(this.autoFreeTrailMessage) && Sso.Sso.GetLoginStatus() == (int)Sso.Sso.LoginStatus.ON)
            {
                FSLogger.ErrorC("already login !");
                return false;
            }

            long currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            //transfer the relative datetime to absolute datetime;
            long startTime;
            long.TryParse(this.autoFreeTrailInfo.StartTime, NumberStyles.Any, CultureInfo.InvariantCulture, out startTime);
            // The message dates are offsets added to the trial start, e.g. start 1000, StartDate 0
            // and EndDate 86400 give the window 1000 to 87400; unlike the trial days check, both
            // bounds here are inclusive.
            long absStartTime = this.autoFreeTrailMessage.StartDate + startTime;
            long absEndTime = this.autoFreeTrailMessage.EndDate + startTime;

            try
            {
                if (currentTime >= absStartTime && currentTime <= absEndTime)
                {
                    // The cache receives the current time with the message interval and frequency
                    // and returns whether to show now; a false result suppresses the box.
                    if (CoBALifestyleLocalCache.GetInstance().UpdateTrialPhaseOneCache(currentTime,
                        this.autoFreeTrailMessage.Interval, this.autoFreeTrailMessage.Frequency))
                    {
                        FSLogger.ErrorC("NeedShowFreeTrailMessage Show Free Trial Message");
                        return true;
                    }
                }
                else
                {
                    FSLogger.ErrorC("%d1 Not in the message duration %d2 ~ %d3 !" , currentTime, absStartTime, absEndTime);
                }
                return false;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("NeedShowFreeTrailMessage Exception:  %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs whenever the home current category vconf key changes, with node pointing to the
        /// native key node.
        /// </summary>
        private void HomeCurrentPageChangedCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                FSLogger.ErrorC("HomeCurrentPageChangedCallback");

                // The native node is copied into a managed struct so its string value can be read.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string currentPage = Vconf.KeynodeGetStr(ref keyNode);
                // Only the art category page can trigger the free trial message.
                if (currentPage == "d/art.category")
                {
                    // Only the first entry of MessageList becomes the box contents, and focus
                    // starts on the first button.
                    if(NeedShowFreeTrailMessage())
                    {
                        ///Get Message
                        MessageBoxWidget.MessageAttributes attrs = new MessageBoxWidget.MessageAttributes
                        {
                            Title = this.autoFreeTrailMessage.Title,
                            Contents = this.autoFreeTrailMessage.MessageList[0],
                            ListButtons = new List<Button>(),
                            FocusButtonIndex = 0
                        };

                        // Each message button becomes a Button whose action opens the SSO account
                        // view for "login" events and does nothing for other event types.
                        foreach (AutoFreeTrialMessage.AutoFreeTrialButton button in autoFreeTrailMessage.ButtonInfo)
                        {
                            Button btn = new Button(button.Title, () =>
                            {
                                if (button.EventTypeString == "login")
                                {
                                    // The account view result is only logged; no state here is
                                    // changed by it.
                                    Sso.Sso.ShowAccountView(TVCommonUtil.FirstScreenType, (global::System.IntPtr ssoUserData, int result, int state) =>
                                    {
                                        FSLogger.ErrorC("SSO callback result [%d1] state [%d2]", result, state);
                                    });
                                }
                            });
                            attrs.ListButtons.Add(btn);
                        }

                        ///Change To Asyn Task
                        global::System.Threading.Tasks.Task.Delay(5000).ContinueWith(o =>
                        {
                            // Runs five seconds after the page change on a continuation task, with
                            // the attributes built above.
                            FSLogger.ErrorC("ShowMessageBox");
                            MessageBoxWidget.Instance.ShowMessageBox(attrs);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the callback is logged so nothing propagates back into the
                // vconf notification.
                FSLogger.ErrorC(e.Message);
            }
        }
    }
}
