/*
 * Static helpers shared by the UI layer. They cover disposers that accept null and clear the
 * caller's reference through ref, toggles for the app's settings shortcut items, resource path
 * builders, application state queries, date formatting, a service readiness check that opens error
 * popups, a mapping from screen angle to orientation, the auto free-trial launch and a lazily
 * computed mouse-support flag. ViewExtension adds a recursive focus check and logging helpers that
 * prefix the view name. Most query helpers catch exceptions, log them and return a fallback
 * (false, an empty string, Landscape) instead of throwing.
 */
using System;
using System.Threading.Tasks;
using ArtAppTextResources;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.Window;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class UIUtil
    {
        /// <summary>
        /// Stops, disposes and nulls the caller's field through ref, so calling again on the same
        /// field does nothing.
        /// </summary>
        /// <summary>Stops and disposes an animation and clears the reference; a given Finished
        /// handler is taken off it first.</summary>
        public static void DisposeAndEraseAni<T>(ref T animation, EventHandler finished = null) where T : Tizen.NUI.Animation
        {
            if (animation != null)
            {
                if (finished != null)
                {
                    animation.Finished -= finished;
                }
                animation.Stop();
                animation.Dispose();
                animation = null;
            }
        }

        /// <summary>
        /// Same pattern for Tizen.NUI.Timer: a null reference does nothing and the caller's field
        /// ends up null, so repeated calls do nothing.
        /// </summary>
        public static void DisposeAndEraseTimer<T>(ref T timer) where T : Tizen.NUI.Timer
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// A separate overload because System.Timers.Timer shares no base type with the NUI timer;
        /// the steps are the same.
        /// </summary>
        public static void DisposeAndEraseSystemTimer<T>(ref T timer) where T : System.Timers.Timer
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Templates have no Stop step, only Dispose before the reference is cleared.
        /// </summary>
        public static void DisposeAndEraseTemplate<T>(ref T template) where T : Tizen.TV.FLUX.Component.Template
        {
            if (template != null)
            {
                template.Dispose();
                template = null;
            }
        }

        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                // Hiding and unparenting before Dispose first takes the view off screen and out of
                // its parent's child list.
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        public static void DisableShortcutItem()
        {
            // Runs on a thread-pool task and returns at once; the ten items are disabled
            // afterwards, with one Settings call each.
            Task.Run(() =>
            {
                Settings.DisableItem("learnremotecontroller", "org.tizen.art-app");
                Settings.DisableItem("learnmenu", "org.tizen.art-app");
                Settings.DisableItem("audio-description", "org.tizen.art-app");
                Settings.DisableItem("bt-headphone-multi-output", "org.tizen.art-app");
                Settings.DisableItem("picture-off", "org.tizen.art-app");
                Settings.DisableItem("slow-key-repeat", "org.tizen.art-app");
                Settings.DisableItem("accessibility-setting", "org.tizen.art-app");
                Settings.DisableItem("grayscale", "org.tizen.art-app");
                Settings.DisableItem("color-inversion", "org.tizen.art-app");
                Settings.DisableItem("highcontrast", "org.tizen.art-app");
            });
        }

        public static void EnableShortcutItem()
        {
            // Unlike DisableShortcutItem, this also enables graphic-zoom, which is otherwise
            // switched by the burn protection pair below.
            Task.Run(() =>
            {
                Settings.EnableItem("learnremotecontroller", "org.tizen.art-app");
                Settings.EnableItem("learnmenu", "org.tizen.art-app");
                Settings.EnableItem("audio-description", "org.tizen.art-app");
                Settings.EnableItem("bt-headphone-multi-output", "org.tizen.art-app");
                Settings.EnableItem("picture-off", "org.tizen.art-app");
                Settings.EnableItem("slow-key-repeat", "org.tizen.art-app");
                Settings.EnableItem("graphic-zoom", "org.tizen.art-app");
                Settings.EnableItem("accessibility-setting", "org.tizen.art-app");
                Settings.EnableItem("highcontrast", "org.tizen.art-app");
                Settings.EnableItem("grayscale", "org.tizen.art-app");
                Settings.EnableItem("color-inversion", "org.tizen.art-app");
            });
        }

        public static void DisableBurnProtectionShortcutItem()
        {
            ArtLog.Error("Disable Graphic zoom");
            // Runs synchronously on the caller's thread, unlike the bulk toggles above.
            Settings.DisableItem("graphic-zoom", "org.tizen.art-app");
        }

        public static void EnableBurnProtectionShortcutItem()
        {
            ArtLog.Error("Enable Graphic zoom");
            Settings.EnableItem("graphic-zoom", "org.tizen.art-app");
        }

        public static string GetResourcePath(string fileName)
        {
            return DataManagement.Config.GetResourcePath(fileName);
        }

        public static string GetCommonResourcePath(string fileName, ResourceUtility.ResourceSizes size = ResourceUtility.ResourceSizes.Mid)
        {
            // Size defaults to Mid when the caller passes none.
            return ResourceUtility.GetCommonResourcePath(fileName, size);
        }

        public static string GetArtResourcePath(string fileName)
        {
            // Joined by plain concatenation, so fileName is appended to Config.Path.Resource with
            // no separator added.
            return DataManagement.Config.Path.Resource + fileName;
        }

        public static bool IsRTL()
        {
            // Same check as AccessibilityControl.IsRTL, usable without the singleton.
            return Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL;
        }

        public static string GetOptionFavoriteText(bool favorite)
        {
            ArtLog.Error(string.Format("GetFavoriteContent : {0}", favorite));
            // Maps the flag to the localized checked or unchecked favorite label.
            if (!favorite)
            {
                return Resources.TV_SID_FRAME_CAMAY_FAVORITE_UNCHECKED;
            }
            else
            {
                return Resources.TV_SID_FRAME_CAMAY_FAVORITE_CHECKED;
            }
        }

        public static bool IsForegroundState(string appID)
        {
            try
            {
                // Returns true only when the running context reports Foreground; any other state,
                // or any exception while creating or reading the context, gives false. The using
                // block disposes the context on every path.
                using (ApplicationRunningContext context = new ApplicationRunningContext(appID))
                {
                    ArtLog.Error(string.Format("app id : {0} context state : {1}",
                                            appID, context.State));
                    if (context.State.Equals(ApplicationRunningContext.AppState.Foreground))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.Error("MESSAGE:" + e.Message);
            }
            return false;
        }

        public static bool IsAppRunning(string appID)
        {
            try
            {
                // An exception from the query is logged and treated as not running.
                bool isRunning = ApplicationManager.IsRunning(appID);
                ArtLog.Error(string.Format("Is [{0}] running? {1}", appID, isRunning));
                return isRunning;
            }
            catch (Exception e)
            {
                ArtLog.Error("MESSAGE:" + e.Message);
            }
            return false;
        }

        public static string GetYMDFormatDate(string date)
        {
            try
            {
                // Takes the first four characters as the year, the second hyphen-separated field
                // as the month and the first two characters of the third field as the day, so
                // anything after the day, such as a time, is dropped. A null or too-short string,
                // or one with fewer than three hyphen-separated fields, throws inside the try and
                // yields an empty string.
                return string.Format(Resources.TV_SID_MIX_MONTH_DATE_YEAR,
                                       date.Substring(0, 4),
                                       date.Split("-")[1],
                                       date.Split("-")[2].Substring(0, 2));
            }
            catch (Exception ex)
            {
                ArtLog.Error("invalid date(" + date + ") " + ex.ToString());
                return string.Empty;
            }
        }

        public static void CheckServicePrepareStatusAndShowErrorPopup(out bool isPopupLaunched)
        {
            isPopupLaunched = false;
            // Checks run in order, and an unagreed disclaimer wins over a network error, so at
            // most one popup is opened per call. With the TermsConditions capability, a nudge
            // popup is launched in place of the in-app disclaimer popup.
            if (!VconfKeyUtil.IsDisclaimerAgreed())
            {
                if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.TermsConditions))
                {
                    ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.TnC);
                }
                else
                {
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new DisclaimerAgreementPopup()));
                }

                // Set in both disclaimer branches, including the nudge launch.
                isPopupLaunched = true;
            }
            else if (DataAPI.IsNetworkConnected() == false)
            {
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new NetworkErrorPopup()));
                isPopupLaunched = true;
            }
            else
            {
                ArtLog.Info("Service Prepared");
            }
        }

        public static WindowOrientation GetCurrentOrientationByAngle()
        {
            WindowOrientation orientation = WindowOrientation.Landscape;
            try
            {
                int angle = ScreenController.Instance().GetCurrentAngle();
                // Only exact right angles map: for example, 90 gives Portrait, while 45 or a
                // thrown exception keeps the Landscape default.
                switch (angle)
                {
                    case 0:
                        orientation = WindowOrientation.Landscape;
                        break;
                    case 90:
                        orientation = WindowOrientation.Portrait;
                        break;
                    case 180:
                        orientation = WindowOrientation.LandscapeInverse;
                        break;
                    case 270:
                        orientation = WindowOrientation.PortraitInverse;
                        break;
                }
                ArtLog.Error(string.Format("Current angle : {0} ---> {1}", angle, orientation));
            }
            catch (Exception e)
            {
                ArtLog.Error(e.Message);
            }
            return orientation;
        }

        /// <summary>
        /// Evaluated once, on the first IsMouseSupportable call, and cached: true on platform
        /// version 7 or later.
        /// </summary>
        private static Lazy<bool> lazyMouseSupportable = new Lazy<bool>(() =>
        {
            if (SystemInfoUtil.IsPlatformVersionEqualOrGreater(7f))
            {
                return true;
            }
            return false;
        });

        public static bool CheckNeedAutoFreeTrial(RequestFullScreen info, object sender = null)
        {
            ArtLog.Error("CheckNeedAutoFreeTrial");
            // A free-trial view opens only when the message is fetched, is not null and has
            // ShowType FreeTrial; otherwise false is returned and nothing is shown.
            if (DataAPI.GetAutoFreeTrialMessage(out AutoFreeTrialMessage message, info)
                && message != null &&
                 message.ShowType == ShowType.FreeTrial)
            {
                // The request's type, requester, interval (as a string) and extra data are copied
                // into the view info, along with the message.
                FreeTrialViewInfo freeTrialViewInfo = new FreeTrialViewInfo()
                {
                    requestType = info.Type,
                    requester = info.Requester,
                    interval = info.Interval.ToString(),
                    extraData = info.ExtraData,
                    Message = message
                };
                ArtLog.Error("freeTrialViewInfo : " + freeTrialViewInfo.ToString());
                try
                {
                    ViewControl.Instance.CreateView(new FreeTrialMembershipViewInfo(ViewTypes.FreeTrialMembership,
                                                                                    info.Category,
                                                                                    info.Content, freeTrialViewInfo));

                    // Once the view is created, a ContentLaunched event carrying the extra data is
                    // sent to content listeners, with sender as the source.
                    UI.ContentEvent.ContentEventArgs args = new UI.ContentEvent.ContentEventArgs
                    {
                        EvtType = UI.ContentEvent.ContentEventTypes.ContentLaunched,
                        EvtParam = freeTrialViewInfo.extraData,
                        Result = true,
                    };
                    UI.ContentEvent.NotiContentEvent(sender, args);
                    return true;
                }
                catch (Exception e)
                {
                    // An exception from either step returns false; if it came from the
                    // notification, the view has already been created.
                    ArtLog.Error(e.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool IsMouseSupportable()
        {
            ArtLog.Debug(string.Format("Can it be controlled by mouse? {0}", lazyMouseSupportable.Value));
            return lazyMouseSupportable.Value;
        }
    }

    public static class ViewExtension
    {
        /// <summary>
        /// A depth-first search that stops at the first focused view; a null view, or a subtree
        /// with no focus, gives false.
        /// </summary>
        public static bool HasFocusIncludeChild(this Tizen.NUI.BaseComponents.View view)
        {
            if (view != null)
            {
                if (view.HasFocus())
                {
                    return true;
                }

                if (view.Children != null)
                {
                    foreach (View child in view.Children)
                    {
                        if (HasFocusIncludeChild(child))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Caller attributes fill func, file and line at the call site, so callers pass only the
        /// text. The view's Name is prefixed in brackets, and a null view throws when Name is read.
        /// </summary>
        public static void LogI(this View view, string errText,
                                [System.Runtime.CompilerServices.CallerMemberName] string func = "",
                                [System.Runtime.CompilerServices.CallerFilePath] string file = "",
                                [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            ArtLog.Info("[" + view.Name + "]" + errText, func, file, line);
        }

        /// <summary>
        /// Same as LogI, but at debug level.
        /// </summary>
        public static void LogD(this View view, string errText,
                                [System.Runtime.CompilerServices.CallerMemberName] string func = "",
                                [System.Runtime.CompilerServices.CallerFilePath] string file = "",
                                [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            ArtLog.Debug("[" + view.Name + "]" + errText, func, file, line);
        }

        /// <summary>
        /// Same as LogI, but at error level.
        /// </summary>
        public static void LogE(this View view, string errText,
                                [System.Runtime.CompilerServices.CallerMemberName] string func = "",
                                [System.Runtime.CompilerServices.CallerFilePath] string file = "",
                                [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            ArtLog.Error("[" + view.Name + "]" + errText, func, file, line);
        }

        /// <summary>
        /// Same as LogI, but at warning level.
        /// </summary>
        public static void LogW(this View view, string errText,
                                [System.Runtime.CompilerServices.CallerMemberName] string func = "",
                                [System.Runtime.CompilerServices.CallerFilePath] string file = "",
                                [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            ArtLog.Warn("[" + view.Name + "]" + errText, func, file, line);
        }
    }
}
