/*
 * Static helpers for a TV voice onboarding app. They tear down NUI views and timers, read device
 * settings, choose the UI text culture, check terms agreement, app state and package versions,
 * handle files and compare version strings. The file shares state across calls. The SetLocalInfo
 * methods set isShowVoiceLanguage, which IsNeedReverse reads. PasringMVAPolicyResult rebuilds
 * MVAList, which IsOnlyBixbyVA reads, so parsing has to run first, as
 * CheckBixbyOnboardingAvailable does. CheckBixbyOnboardingAvailable joins the terms, network,
 * login and assistant checks to decide whether to start Bixby onboarding in this app or hand off
 * to the voice-onboarding app and exit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.AlwaysOnVoice;
using Tizen.TV.Service.Sso;
using Tizen.TV.Device.Terms;
using Tizen.TV.System;
using Tizen.TV.Application.Utility;

using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.PopUp;
using VoiceInstantTextResources;

namespace com.quavilor.tv.VoiceInstant.Common
{
    /// <summary>
    /// Every member is static, so the fields below are shared process-wide by all callers.
    /// </summary>
    class CommonFunc
    {
        /// <summary>
        /// IsOOBE and IsOnboardingApp compare this against fixed app ids. The empty default matches
        /// neither.
        /// </summary>
        public static string OnboardingCallerApplicationId { get; set; } = "";
        public static string CallerApplicationId { get; set; } = "";
        public static bool IsTermsRevised { get; set; } = false;
        /// <summary>
        /// When true, IsShowSourndBarCheckBox decides only from the far-field checks and skips its
        /// passthru, China-mode and assistant conditions.
        /// </summary>
        public static bool IsLaunchedByPassthru { get; set; } = false;

        /// <summary>
        /// SetLocalInfoByVCLang sets this to true and SetLocalInfoByOSDLang sets it to false.
        /// SetLocalInfoByAlexaLanguage leaves it unchanged.
        /// </summary>
        private static bool isShowVoiceLanguage = false;
        /// <summary>
        /// Holds assistant app ids from the last policy parse. It stays empty until
        /// PasringMVAPolicyResult runs.
        /// </summary>
        private static List<string> MVAList = new List<string>();

        /// <summary>
        /// Hides the view, detaches it from its parent if it has one, and disposes it. It then
        /// clears the caller's variable through ref so the disposed view cannot be reused. A null
        /// view is left alone.
        /// </summary>
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (!(view != null))
                return;

            view.Hide();
            view.GetParent()?.Remove(view);
            view.Dispose();
            view = default(T);
        }

        /// <summary>
        /// Relies on Unparent instead of looking up the parent, and does not hide the view before
        /// disposing it. The caller's reference is cleared through ref.
        /// </summary>
        public static void ViewDestroy<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = default(T);
            }
        }

        /// <summary>
        /// The parent is given explicitly. The child is removed from it only when a parent is
        /// supplied, but the child is disposed either way.
        /// </summary>
        public static void ViewDestroy(View parent, View child)
        {
            if (child != null)
            {
                if (parent != null)
                    parent.Remove(child);

                child.Dispose();
                child = null;
            }
        }

        /// <summary>
        /// Same steps as the View overload, for a child attached directly to a Layer.
        /// </summary>
        public static void ViewDestroy(Layer parent, View child)
        {
            if (child != null)
            {
                if (parent != null)
                    parent.Remove(child);

                child.Dispose();
                child = null;
            }
        }

        /// <summary>
        /// Stops the timer before detaching the handler so no further Tick fires during teardown.
        /// The handler must be the same delegate instance that was subscribed, or the removal does
        /// nothing.
        /// </summary>
        public static void TimerDestroy(Timer timer, EventHandlerWithReturnType<Object, Timer.TickEventArgs, bool> eventHandler)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= eventHandler;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Sends the passthru service an "enable" extra of "true" or "false". Nothing is sent
        /// unless the passthru-connected flag is set.
        /// </summary>
        public static void SetPassThruEnable(bool bEnable)
        {
            VoiceInstantLogger.E("SetPassThruEnable: " + bEnable);

            if(!IsPassthruActivated())
            {
                VoiceInstantLogger.E("Passthru is not activated.");
                return;
            }

            List<ExtraDataItem> eventDataList = new List<ExtraDataItem>();

            eventDataList.Add(new ExtraDataItem("enable", bEnable ? "true" : "false"));
            AppLauncher.LaunchApp("com.quavilor.tv.passthru-service", eventDataList);
        }
        
        public static bool IsPassthruActivated()
        {
            // Stays false when the vconf read throws, so a failed read counts as not connected.
            bool actived = false;
            try
            {
                Vconf.GetBool(VConfKeyControl.PASSTHRU_CONNECTED, out actived);
            }
            catch(Exception e)
            {
                VoiceInstantLogger.E("error:" + e);
            }
            return actived;
        }

        /// <summary>
        /// Returns the OSD language with everything from the first dot removed. For example,
        /// "en_US.UTF-8" becomes "en_US". A null or empty setting gives "".
        /// </summary>
        public static string GetOsdLanguage()
        {
            string strLanguage = VConfKeyControl.GetString("db/menu_widget/language");

            if(string.IsNullOrEmpty(strLanguage))
            {
                VoiceInstantLogger.E("osd language is null.");
                return "";
            }

            if(strLanguage.Contains("."))
                strLanguage = strLanguage.Substring(0, strLanguage.IndexOf("."));

            return strLanguage;
        }

        /// <summary>
        /// Returns false only when voice-language text is showing and the UI direction is
        /// right-to-left. Every other combination returns true.
        /// </summary>
        public static bool IsNeedReverse()
        {
            if(isShowVoiceLanguage && SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                VoiceInstantLogger.E("RTL mode, voice language is showing, don't need to reverse.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the Tizen OSD locale to a .NET culture name and sets it as the resource
        /// culture, so later TextResources lookups use that language. An empty setting returns
        /// early, and both the culture and isShowVoiceLanguage keep their previous values.
        /// </summary>
        public static void SetLocalInfoByOSDLang()
        {
            string strLanguage = VConfKeyControl.GetString("db/menu_widget/language");

            if(string.IsNullOrEmpty(strLanguage))
            {
                VoiceInstantLogger.E("osd language is null.");
                return;
            }

            string strToDotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(strLanguage);

            VoiceInstantLogger.E("ToDotnetLocale : {" + strToDotnetLocale + "}");

            // If the converted name is not a known culture, the CultureInfo constructor throws,
            // and nothing here catches it.
            TextResources.Resources.Culture = new CultureInfo(strToDotnetLocale);
			
            isShowVoiceLanguage = false;
        }
        
        /// <summary>
        /// Has no empty check, unlike the OSD variant. It marks voice-language text as showing,
        /// which IsNeedReverse reads.
        /// </summary>
        public static void SetLocalInfoByVCLang()
        {
            string strLanguage = LanguageUtil.ConvertTizenLocaleToDotnetLocale(VoiceLanguage.GetVoiceLanguage());

            VoiceInstantLogger.E("ToDotnetLocale : {" + strLanguage + "}");

            TextResources.Resources.Culture = new CultureInfo(strLanguage);
            
            isShowVoiceLanguage = true;
        }
        
        /// <summary>
        /// Takes its locale from ProgramControl.AlexaLanguageOfOnboardingUG and does not touch
        /// isShowVoiceLanguage.
        /// </summary>
        public static void SetLocalInfoByAlexaLanguage()
        {
            string strLanguage  = ProgramControl.AlexaLanguageOfOnboardingUG;

            if (string.IsNullOrEmpty(strLanguage))
            {
                VoiceInstantLogger.E("osd language is null.");
                return;
            }

            string strToDotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(strLanguage);

            VoiceInstantLogger.E("ToDotnetLocale : {" + strToDotnetLocale + "}");

            TextResources.Resources.Culture = new CultureInfo(strToDotnetLocale);
        }

        /// <summary>
        /// Resolves the app id to its package and returns the package version. A failure during the
        /// package lookup is logged, and "" is returned.
        /// </summary>
        public static string GetAPPVersion(string appID)
        {
            string version = "";
            ApplicationInfo info = new ApplicationInfo(appID);

            if (info != null)
            {
                try
                {
                    Package package = PackageManager.GetPackage(info.PackageId);
                    if (package != null)
                        version = package.Version;
                }
                catch (Exception e)
                {
                    VoiceInstantLogger.E("ex.message = " + e.Message);
                }
            }
            info.Dispose();

            return version;
        }

        /// <summary>
        /// Delegates entirely to IsAllSmartHubTermsAgreed.
        /// </summary>
        public static bool IsKPISupported() // check if the current smarthub tnc is all agreed
        {
            return IsAllSmartHubTermsAgreed();
        }

        /// <summary>
        /// Returns true only when the app's running-context state is Foreground. Any exception
        /// gives false.
        /// </summary>
        public static bool IsForegroundState(string appID)
        {
            try
            {
                VoiceInstantLogger.E("appID:" + appID);
                bool bFocus = false;
                ApplicationRunningContext appRunningContext = new ApplicationRunningContext(appID);

                if (appRunningContext != null)
                {
                    if (appRunningContext.State.Equals(ApplicationRunningContext.AppState.Foreground))
                    {
                        bFocus = true;
                    }

                    appRunningContext.Dispose();
                }

                return bFocus;
            }
            catch(Exception e)
            {
                VoiceInstantLogger.E("MESSAGE:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Walks the recent applications in enumeration order and returns the first one in the
        /// foreground. It returns "" when none is, or when the list is null.
        /// </summary>
        public static string GetFocusAppid()
        {
            IEnumerable<RecentApplicationInfo> recentAppInfo = ApplicationManager.GetRecentApplications();

            if (recentAppInfo != null)
            {
                foreach (RecentApplicationInfo Info in recentAppInfo)
                {
                    if ((Info != null) && (IsForegroundState(Info.ApplicationId)))
                    {
                        VoiceInstantLogger.E("focusAppid:" + Info.ApplicationId);
                        return Info.ApplicationId;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Checks "tnc", then "pp", and "voice_new" only in China AI mode. It returns false at the
        /// first item below the agreed status. The same variable is passed to each call, so if a
        /// call does not write it, the previous value stands.
        /// </summary>
        public static bool IsAllSmartHubTermsAgreed()
        {
            int agreed = (int)DisclaimerAgreeStatus.AGREE_STATUS_DISCLAIMER_AGREE;

            Terms.GetInstance().GetDisclaimerItemAgreement("tnc", ref agreed);

            // Any status numerically below AGREE_STATUS_DISCLAIMER_AGREE counts as not agreed.
            if (agreed < (int)DisclaimerAgreeStatus.AGREE_STATUS_DISCLAIMER_AGREE)
            {
                VoiceInstantLogger.E("tnc not agreed");
                return false;
            }

            Terms.GetInstance().GetDisclaimerItemAgreement("pp", ref agreed);

            if (agreed < (int)DisclaimerAgreeStatus.AGREE_STATUS_DISCLAIMER_AGREE)
            {
                VoiceInstantLogger.E("pp not agreed");
                return false;
            }

            if (FMSInfoControl.IsChinaAIMode())
            {
                Terms.GetInstance().GetDisclaimerItemAgreement("voice_new", ref agreed);

                if (agreed < (int)DisclaimerAgreeStatus.AGREE_STATUS_DISCLAIMER_AGREE)
                {
                    VoiceInstantLogger.E("voice_new not agreed");
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Replaces MVAList with a fresh list, then parses the vconf value as a JSON array and
        /// collects each object's VAAppId, skipping the google-assistant id. For example,
        /// [{"VAAppId":"org.tizen.voice-app"},{"VAAppId":"com.quavilor.tv.google-assistant"}]
        /// yields ["org.tizen.voice-app"]. Parse errors are logged and leave the list empty.
        /// </summary>
        public static void PasringMVAPolicyResult()
        {
            try
            {
                MVAList?.Clear();
                MVAList = new List<string>();
                JArray mvalists = JArray.Parse(VConfKeyControl.GetString(VConfKeyControl.KEY_MVA_LIST));
                
                if(mvalists == null || mvalists.Count < 0)
                {
                    VoiceInstantLogger.E("mvalists is empty.");
                    return;
                }
                
                // Each element is cast to JObject. A non-object element throws into the catch
                // below, which ends the loop but keeps the ids already added.
                foreach(JObject mvalist in mvalists)
                {
                    if(mvalist?.Property("VAAppId") != null)
                    {
                        string appid = mvalist.GetValue("VAAppId").ToString();

                        VoiceInstantLogger.E("VAAppId :" + appid);
                        
                        if(appid != "com.quavilor.tv.google-assistant")
                            MVAList.Add(appid);
                    }
                }
            }
            catch(Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }
        
        /// <summary>
        /// True only when the last parse produced exactly one id and that id is
        /// org.tizen.voice-app.
        /// </summary>
        public static bool IsOnlyBixbyVA()
        {
            return (MVAList.Count == 1) && MVAList[0].Equals("org.tizen.voice-app");
        }

        /// <summary>
        /// Starts Bixby onboarding in this app only when every precondition holds and Bixby is, or
        /// becomes, the assistant. Every other path launches voice-onboarding with type
        /// ONBOARDING_SETUP and exits the program.
        /// </summary>
        public static void CheckBixbyOnboardingAvailable(String popupID)
        {
            // The check short-circuits: when offline, terms and login are not queried. For
            // example, online with all terms agreed but outside China AI mode and without a
            // successful SSO login still fails.
            if (!NetworkControl.NetworkOnline ||
               !(CommonFunc.IsAllSmartHubTermsAgreed() && (FMSInfoControl.IsChinaAIMode() || Tizen.TV.Service.Sso.Sso.GetLoginStatus() == (int)Tizen.TV.Service.Sso.ApplicationSsoLogin.LOGIN_TYPE_SUCCESS))
            ) //network disconnected | not logged in || smarthub tnc is not all agreed
            {
                VoiceInstantLogger.E("pre-condition NOT met, launch voice-onboarding");
                List<ExtraDataItem> eventDataList = new List<ExtraDataItem>();
                eventDataList.Add(new ExtraDataItem("type", "ONBOARDING_SETUP"));
                AppLauncher.LaunchApp("org.tizen.voice-onboarding", eventDataList);
                ProgramControl.ExitProgram();
                return;
            }
            else
            {
                // The policy parse has to run before IsOnlyBixbyVA, because that method reads the
                // list the parse rebuilds.
                if(VConfKeyControl.IsVANone()) // VA is not set when factory reset or country certification
                {
                    PasringMVAPolicyResult();
                    
                    if(IsOnlyBixbyVA()) // only Bixby VA is enabled.
                    {
                        VoiceInstantLogger.E("set Bixby as default VA.");
                        VConfKeyControl.SetAssistantAppID("org.tizen.voice-app");
                    }
                }
                
                // Runs after the default may have been set just above, so keep this order.
                if(VConfKeyControl.IsVABixby())
                {
                    VoiceInstantLogger.E("pre-condition MET, go to bixby onboarding");
                    // The popup given by popupID is removed before the onboarding page flow
                    // starts.
                    PopUpController.Instance.DestroyPopup(popupID);
                    Onboarding.PageController.Instance.Initialize("ONBOARDING", Onboarding.EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT);
                }
                else
                {
                    VoiceInstantLogger.E("pre-condition NOT met, launch voice-onboarding");
                    
                    List<ExtraDataItem> extraDataList = new List<ExtraDataItem>();
                    extraDataList.Add(new ExtraDataItem("type", "ONBOARDING_SETUP"));
                    AppLauncher.LaunchApp("org.tizen.voice-onboarding", extraDataList);
                    ProgramControl.ExitProgram();
                }
            }
        }
        
        /// <summary>
        /// Any nonzero mode counts as on.
        /// </summary>
        public static bool IsAOVOn()
        {
            return AOVSystemData.GetAOVMode() != 0;
        }
        
        /// <summary>
        /// Sets the mode on behalf of the org.tizen.voice-app id.
        /// </summary>
        public static void SetAOVOnOff(bool bOnOff)
        {
            AOVSystemData.SetAOVMode("org.tizen.voice-app", bOnOff);
        }
        
        /// <summary>
        /// Creates an empty file only if none exists. If the file appears between the check and the
        /// create, CreateNew throws, and the exception is logged rather than rethrown.
        /// </summary>
        public static void CreateFile(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    FileStream fileStream = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite);
                    fileStream.Close();
                }
            }
            catch(Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }
        
        public static bool IsFileExist(string filePath)
        {
            return File.Exists(filePath);
        }
        
        /// <summary>
        /// Exceptions from File.Delete, such as access errors, are not caught here.
        /// </summary>
        public static void DeleteFile(string filePath)
        {
            if(File.Exists(filePath))
                File.Delete(filePath);
        }
        
        /// <summary>
        /// True only when the onboarding caller is the org.tizen.wizard app id. Null or empty
        /// returns false.
        /// </summary>
        public static bool IsOOBE()
        {
            VoiceInstantLogger.E("OnboardingCallerApplicationId:" + OnboardingCallerApplicationId);
            
            if(string.IsNullOrEmpty(OnboardingCallerApplicationId))
            {
                VoiceInstantLogger.E("OnboardingCallerApplicationId is null.");
                return false;
            }
                
            return (OnboardingCallerApplicationId.Equals("org.tizen.wizard"));
        }
        
        /// <summary>
        /// Has no empty check. The default "" simply returns false.
        /// </summary>
        public static bool IsOnboardingApp()
        {
            VoiceInstantLogger.E("OnboardingCallerApplicationId:" + OnboardingCallerApplicationId);
            
            return (OnboardingCallerApplicationId.Equals("org.tizen.voice-onboarding"));
        }
	    
        /// <summary>
        /// When launched by passthru, the answer depends only on a positive far-field type and
        /// far-field wakeup being on. Otherwise it needs all of these: not China AI mode, passthru
        /// connected, positive far-field type, and Bixby as the assistant.
        /// </summary>
        public static bool IsShowSourndBarCheckBox()
        {
            if(IsLaunchedByPassthru)
            {
                VoiceInstantLogger.E("app launched by passthru.");
                if((FMSInfoControl.FarFieldType() > 0) && WakeupSettings.Instance.IsFarfieldOn())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if(!FMSInfoControl.IsChinaAIMode() && IsPassthruActivated() && (FMSInfoControl.FarFieldType() > 0) && VConfKeyControl.IsVABixby())
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Splits both strings on dots and compares the segments as integers from left to right,
        /// and the first difference decides. For example, "1.10.0" against "1.9.5" gives true,
        /// since 10 &gt; 9. Only the shared prefix is compared, so "1.2.1" against "1.2" gives
        /// false. Equal versions also give false.
        /// </summary>
        public static bool IsVersionGreaterThan(string strVersionA, string strVersionB)
        {
            try
            {
                if(string.IsNullOrEmpty(strVersionA) || string.IsNullOrEmpty(strVersionB))
                {
                    VoiceInstantLogger.E("Invalid string");
                    return false;
                }
                
                string[] strArrayA = strVersionA.Split('.');
                string[] strArrayB = strVersionB.Split('.');
                
                for(int i = 0; i < strArrayA.Length && i < strArrayB.Length; i++)
                {
                    // A non-numeric segment makes Convert.ToInt32 throw, and the catch below turns
                    // that into false.
                    int nVersionA = System.Convert.ToInt32(strArrayA[i]);
                    int nVersionB = System.Convert.ToInt32(strArrayB[i]);
                    
                    VoiceInstantLogger.E("nVersionA:" + nVersionA + ", nVersionB:" + nVersionB);
                    
                    if(nVersionA > nVersionB)
                    {
                        return true;
                    }

                    if(nVersionA < nVersionB)
                    {
                        return false;
                    }
                }
            }
            catch(Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
            
            return false;
        }
    }
}
