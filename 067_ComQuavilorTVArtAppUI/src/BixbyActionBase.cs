/*
 * Supplies shared plumbing for voice action handlers. Each subclass implements ActionHandler and
 * ends a request by passing its key and a JSON reply from GenerateResponse to
 * Bixby.Instance.CompleteExecutionRequestHandler. Picture-setting actions call
 * CheckSettingValueRange before SetAmbientColorSetting. Content actions query
 * DataAPI.GetBixbyContent and go through LaunchRequest, which routes by the foreground app that
 * GetContentLaunchType reads. OnBixbyResponseEvent answers a pending request later from a UI
 * event, using the actionHandlerKey field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Bixby;
using Tizen.TV.Application.Window;
using Tizen.TV.System;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
	internal abstract class BixbyActionBase
	{
        /// <summary>
        /// Launch routes chosen by GetContentLaunchType: FullScreenArt when the art app is in
        /// front, Browser for the other app on its art category page, and None otherwise.
        /// </summary>
        protected enum ContentLaunchType
        {
            FullScreenArt = 0,
            Browser,
            None,
        }
        /// <summary>
        /// Selects the view that LaunchSettingApp opens; Bg and Shadow both open the style view and
        /// differ only in the component it focuses.
        /// </summary>
        protected enum SettingLaunchType
        {
            Setting = 0,
            Bg,
            Shadow,
        }
        protected const string ResponseSID = "responseSID";
        protected const string ExceptionUnSupport = "Exception_UnSupport";
        protected const string ExceptionChangeIntensityMax = "Exception_ChangeIntensity_Max";
        protected const string ExceptionChangeIntensityMin = "Exception_ChangeIntensity_Min";
        protected readonly string BixbyResultSuccess = "[{\"result_code\":\"SUCCESS\"}]";
        protected readonly string BixbyResultFail = "[{\"result_code\":\"FAILURE\"}]";

        /// <summary>
        /// Codes written to result_code. FAIL and FAILURE are separate codes: the picture-setting
        /// handlers send FAIL, while LaunchSettingApp sends FAILURE.
        /// </summary>
        protected static readonly string STRING_RESULT_CODE_SUCCESS = "SUCCESS";
        protected static readonly string STRING_RESULT_CODE_FAILURE = "FAILURE";
        protected static readonly string STRING_RESULT_CODE_FAIL = "FAIL";
        protected static readonly string STRING_RESULT_CODE_ALREADY = "ALREADY";
        protected static readonly string STRING_RESULT_CODE_INVALID = "INVALID";
        protected static readonly string STRING_RESULT_CODE_NOT_AMBIENT_MODE = "NOT_AMBIENT_MODE";
        protected static readonly string STRING_RESULT_CODE_NO_PHOTOS = "NOPHOTOS";
        protected static readonly string STRING_RESULT_CODE_EXCEPTION = "EXCEPTION";
        protected static readonly string STRING_YES = "Yes";
        protected static readonly string STRING_NO = "No";

        /// <summary>
        /// How far one voice command moves the setting, before SetAmbientColorSetting clamps it.
        /// </summary>
        protected static readonly int BrightnessStep = 2;
        protected static readonly int ColorToneStep = 5;

        /// <summary>
        /// Prebuilt user_response maps shared by all instances; GenerateResponse only reads them
        /// while copying pairs into JSON.
        /// </summary>
        protected static readonly Dictionary<string, string> UserDataExceptionUnSupport = new Dictionary<string, string>() { { ResponseSID, ExceptionUnSupport } };
        protected static readonly Dictionary<string, string> UserDataExceptionChangeIntensityMax = new Dictionary<string, string>() { { ResponseSID, ExceptionChangeIntensityMax } };
        protected static readonly Dictionary<string, string> UserDataExceptionChangeIntensityMin = new Dictionary<string, string>() { { ResponseSID, ExceptionChangeIntensityMin } };

        /// <summary>
        /// A single sender shared by every action, used by RequestToStopVoiceAssistantMusic.
        /// </summary>
        protected static VirtualKey virtualKey = new VirtualKey("Bixby AmbientKey");
        /// <summary>
        /// Request key that OnBixbyResponseEvent completes. It is per instance and stays 0 unless a
        /// subclass sets it before the event arrives.
        /// </summary>
        protected int actionHandlerKey = 0;
        public abstract void ActionHandler(object sender, ActionRequestEventArgs arg);

        /// <summary>
        /// Returns false when the request or its Parameters is null. It sends no reply, so the
        /// caller must still complete the request.
        /// </summary>
        protected bool FlagValidArg(ActionRequestEventArgs arg)
        {
            if(arg == null || arg.Parameters == null)
            {
                ArtLog.E("invalid param!");
                return false;
            }
            return true;
        }

        protected virtual void SendReturnToBrowserEvent(Category category) { }

        /// <summary>
        /// Builds the reply as a one-element JSON array. A description is added only when
        /// non-empty, and user_response only when the map has entries. GenerateResponse("SUCCESS")
        /// therefore holds only result_code, while passing {ItemValue_MinValue: No} adds a nested
        /// object with that one pair.
        /// </summary>
        protected static string GenerateResponse(string result, string desc = null, Dictionary<string, string> userd = null)
        {
            var resp = new JObject();
            resp.Add(new JProperty("result_code", result));
            if (!string.IsNullOrEmpty(desc))
            {
                resp.Add(new JProperty("description", desc));
            }
            if (userd != null && userd.Count != 0)
            {
                var ud = new JObject();
                foreach (var v in userd)
                {
                    ud.Add(new JProperty(v.Key, v.Value));
                }
                resp.Add(new JProperty("user_response", ud));
            }

            string strRes = "[" + resp.ToString() + "]";
            ArtLog.E("resp : " + strRes);

            return strRes;
        }

        /// <summary>
        /// Opens a settings view over the content saved as full screen and returns the reply string
        /// for the caller to send instead of completing the request itself. It returns EXCEPTION
        /// when no full-screen info exists, and FAILURE when the content cannot take the requested
        /// Bg or Shadow setting.
        /// </summary>
        protected static string LaunchSettingApp(SettingLaunchType type)
        {
            ArtLog.E(string.Format("LaunchSettingApp type : {0}", type));

            SaveFullScreen save;
            if (!DataAPI.GetFullScreenInfo(out save))
            {
                ArtLog.E("Fail to get fullscreen info");
                return GenerateResponse(STRING_RESULT_CODE_EXCEPTION);
            }

            if (type == SettingLaunchType.Setting)
            {
                ViewControl.Instance.CreateView(new SettingViewInfo(ViewTypes.ScreenSettings, null, save.Content), false);
            }
            else if (type == SettingLaunchType.Shadow || type == SettingLaunchType.Bg)
            {
                StyleAndSettingsCases settingCase = default(StyleAndSettingsCases);
                bool hasShadow = false, hasUpDirection = false, canBackground = false, canShadow = false;
                // Of these outputs, only canBackground and canShadow are read below.
                DataAPI.GetStyleAndSettingsCase(save.Content, out settingCase, out hasShadow, out hasUpDirection, out canBackground, out canShadow);

                if(type == SettingLaunchType.Bg && !canBackground)
                {
                    ArtLog.E("not support background setting in this content app");
                    return GenerateResponse(STRING_RESULT_CODE_FAILURE);
                }

                if(type == SettingLaunchType.Shadow && !canShadow)
                {
                    ArtLog.E("not support shadow setting in this content app");
                    return GenerateResponse(STRING_RESULT_CODE_FAILURE);
                }

                // focus_comp is Background for Bg and ShadowEffect for Shadow.
                var setting = new Dictionary<string, string>() { { "focus_comp", type == SettingLaunchType.Bg ? SettingTypes.Background.ToString() : SettingTypes.ShadowEffect.ToString() } };
                ViewControl.Instance.CreateView(new SettingViewInfo(ViewTypes.StyleAndSettings, null, save.Content, setting), false);
            }

            return GenerateResponse(STRING_RESULT_CODE_SUCCESS);
        }

        /// <summary>
        /// Reads the voice assistant music status from vconf. Only when it is exactly Running does
        /// it send a press-and-release of key 174 through the shared sender.
        /// </summary>
        protected static void RequestToStopVoiceAssistantMusic()
        {
            string res;
            VconfKeyUtil.GetVconfString("memory/voiceassistant-music/status", out res);
            ArtLog.I("VoiceAssistantMusic state : " + res);
            if(res == "Running")
            {
                virtualKey.Send(174, ActionType.PressAndRelease);
            }
        }

        /// <summary>
        /// Stamps the voice ID on the full-screen and content-play KPI events. The mood keyword and
        /// tag are written only when a keyword is given, so a call without one leaves the earlier
        /// mood values as they were.
        /// </summary>
        protected static void SetVoiceKPILog(string voiceID, string voiceKeyword = null, string tag = null)
        {
            ArtLog.I("SetVoiceKPI data");
            KPILog.Instance.EV001_FULLSCREEN_IN.VoiceId = voiceID;

            KPILog.Instance.EV902_CONTENT_PLAY.VoiceId = voiceID;
            if(!string.IsNullOrEmpty(voiceKeyword))
            {
                KPILog.Instance.EV111_AMBIENT_MOOD.VoiceKeyword = voiceKeyword;
                KPILog.Instance.EV111_AMBIENT_MOOD.MoodType = tag;
            }
        }

        /// <summary>
        /// Returns false and completes the request with ALREADY when the value already equals the
        /// limit, so callers must return without replying again. For example, current 0 against a
        /// minimum of 0 ends the request here.
        /// </summary>
        protected static bool CheckSettingValueRange(int currentValue, int comparedValue, int actionKey)
        {
            ArtLog.I(string.Format("CheckSettingValueRange, currentValue : {0}, comparedValue : {1}", currentValue, comparedValue));

            if(currentValue == comparedValue)
            {
                Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_ALREADY, null, new Dictionary<string, string>() { { "ItemValue_MinValue", STRING_YES } }));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Steps curr toward value and clamps at it. With isMax, curr 49, value 50 and step 2 give
        /// 51, which clamps to 50. Without isMax, curr 3, value 0 and step 5 give -2, which clamps
        /// to 0. Returns the result of DataAPI.SetPictureSetting for that target.
        /// </summary>
        protected static bool SetAmbientColorSetting(int curr, int value, int step, SettingPictureModes mode, bool isMax)
        {
            int tar;
            if(isMax)
            {
                tar = curr + step;
                if (tar > value)
                    tar = value;
            }
            else
            {
                tar = curr - step;
                if (tar < value)
                    tar = value;
            }

            ArtLog.E("curr : " + curr + " tar : " + tar);
            return DataAPI.SetPictureSetting(mode, tar);
        }

        /// <summary>
        /// Launches photo content when one is available and otherwise opens the photo how-to page.
        /// Each path completes the request, with NOT_AMBIENT_MODE when the query fails or no art
        /// screen is in front.
        /// </summary>
        protected static void LaunchPhotoContent(int actionKey)
        {
            ArtLog.E("Launch Photo Content");
            List<Content> lc;
            if (!DataAPI.GetBixbyContent(new Dictionary<string, string> { { "type", "categoryattr" }, { "value", "photo" } }, out lc))
            {
                ArtLog.E("There is no available Bixby Content. Send not support response");
                Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE));
                return;
            }

            // Content counts only when the first item has a non-blank ExecutionTime; an empty list
            // or a blank time falls through to the how-to path.
            if (lc != null && lc.Any() && !string.IsNullOrWhiteSpace(lc.First().ExecutionTime))
            {
                ArtLog.E("Launch Photo Content");
                LaunchRequest(lc[0], actionKey);
            }
            else
            {
                ArtLog.E("Launch HowTo Photo");

                // Uses the same foreground check as LaunchRequest, so the how-to deeplink is sent
                // only while an art screen is in front.
                if (GetContentLaunchType() == ContentLaunchType.None)
                {
                    ArtLog.E("It is not support to Launch Ambient Content! - How To Photo");
                    Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE));
                    return;
                }

                AppControl appControl = new AppControl();
                appControl.ApplicationId = Config.Define.ApplicationID.ArtApp;

                JObject deeplink = new JObject();
                deeplink.Add("mode", "deeplink");
                deeplink.Add("command", "howto");
                deeplink.Add("content_type", "Photo");
                deeplink.Add("id", "none");

                var extraData = new Dictionary<string, string>
                {
                    { "deeplink", deeplink.ToString() },
                    { "mode", "deeplink" }
                };

                foreach (KeyValuePair<string, string> kvp in extraData)
                {
                    // Because of ?., the pairs are skipped instead of throwing when ExtraData is
                    // null.
                    appControl.ExtraData?.Add(kvp.Key, kvp.Value);
                }
                AppControl.SendLaunchRequest(appControl);
                Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS));
            }
        }

        /// <summary>
        /// Queries content by type and value, launches one item chosen at random and returns true.
        /// When the query fails it returns false without replying, which leaves the reply to the
        /// caller. The tag travels as userData, and a mood tag also adds type mood.
        /// </summary>
        protected static bool LaunchContent(string type, string info, string tag, int actionKey)
        {
            ArtLog.E($"type : {type} , info : {info} , tag : {tag} , actionKey : {actionKey}");
            List<Content> lc;
            if (!DataAPI.GetBixbyContent(new Dictionary<string, string> { { "type", type }, { "value", info } }, out lc))
            {
                ArtLog.E("There is no available Bixby Content. Send not support response");
                return false;
            }

            var rand = new Random();
            // rand.Next(lc.Count) returns an index from 0 to Count-1; with three items, each has
            // an equal chance.
            var c = lc[rand.Next(lc.Count)];

            var ud = new Dictionary<string, string>() { { "userData", tag } };
            if (MoodKeywords.IsMoodTag(tag))
                ud.Add("type", "mood");
            LaunchRequest(c, actionKey, ud);
            return true;
        }

        /// <summary>
        /// Completes a request that waits on a UI event. A successful ChangeIntensity replies
        /// SUCCESS; a failed one replies EXCEPTION with the Max map when Message is max and the Min
        /// map otherwise. Other event types send no reply, yet the handler still unregisters, so
        /// each registration handles one event.
        /// </summary>
        protected void OnBixbyResponseEvent(object sender, UIEventArgs arg)
        {
            ArtLog.E("OnArtBixbyResponseEvent type : " + arg.EventType);

            if (arg.EventType == UIEventType.ChangeIntensity)
            {
                ArtLog.E("Change Intensity");
                ChangeIntensityEventArgs ea = arg as ChangeIntensityEventArgs;
                if (ea != null)
                {
                    string strRes;
                    if(ea.Result)
                    {
                        strRes = GenerateResponse(STRING_RESULT_CODE_SUCCESS);
                    }
                    else
                    {
                        Dictionary<string, string> userData = (ea.Message == "max") ? UserDataExceptionChangeIntensityMax : UserDataExceptionChangeIntensityMin;
                        strRes = GenerateResponse(STRING_RESULT_CODE_EXCEPTION, null, userData);
                    }

                    ArtLog.E($"Rseult: {ea.Result}, Message: {ea.Message}, response: {strRes}");
                    Bixby.Instance.CompleteExecutionRequestHandler(actionHandlerKey, strRes);
                }
            }
            UIEventManager.Instance.UnRegisterUIEvent(typeof(BixbyActionBase), OnBixbyResponseEvent);
        }

        /// <summary>
        /// Reads the current full-screen app ID and page from vconf; the mapping to a launch type
        /// is the one described on ContentLaunchType.
        /// </summary>
        private static ContentLaunchType GetContentLaunchType()
        {
            var appId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            var edenpage = Vconf.GetString("memory/eden/current_page");

            ContentLaunchType t;
            if (appId == Config.Define.ApplicationID.ArtApp)
            {
                t = ContentLaunchType.FullScreenArt;
            }
            else if (appId == Config.Define.ApplicationID.CSFSApp && edenpage == "d/art.category")
            {
                t = ContentLaunchType.Browser;
            }
            else
            {
                t = ContentLaunchType.None;
            }
            ArtLog.E(string.Format("appId : {0}, edenpage : {1}, launchType : {2}", appId, edenpage, t));
            return t;
        }

        /// <summary>
        /// Routes the launch by the current foreground screen and always completes the request:
        /// SUCCESS after sending for FullScreenArt or Browser, and NOT_AMBIENT_MODE for None.
        /// </summary>
        private static void LaunchRequest(Content launchContent, int actionKey, Dictionary<string,string> extraData = null)
        {
            var type = GetContentLaunchType();
            switch (type)
            {
                case ContentLaunchType.FullScreenArt:
                    ArtLog.E("Send LaunchContent Event");
                    // Inside the art app, the content goes to ContentControl as a new full-screen
                    // request carried by a UI event, with extraData attached.
                    RequestFullScreen request = new RequestFullScreen(null, launchContent, FullScreenRequester.SearchBixbyAction, RequestFullScreenType.New, string.Empty, extraData);
                    UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, request), typeof(ContentControl));
                    Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS));
                    break;

                case ContentLaunchType.Browser:
                    ArtLog.E("Deeplink launch");
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = Config.Define.ApplicationID.ArtApp;

                    // StaticImage maps to STATIC_IMAGE, Video to VIDEO, and any other type to
                    // TEMPLATEAPP.
                    string appType = "TEMPLATEAPP";
                    if(launchContent.ContentType == ContentDefine.ContentType.StaticImage)
                    {
                        appType = "STATIC_IMAGE";
                    }
                    else if(launchContent.ContentType == ContentDefine.ContentType.Video)
                    {
                        appType = "VIDEO";
                    }

                    JObject deeplink = new JObject();
                    deeplink.Add("mode", "deeplink");
                    deeplink.Add("command", "fullscreen");
                    deeplink.Add("content_type", appType);
                    deeplink.Add("id", launchContent.ContentID);

                    var cateData = new Dictionary<string, string>
                    {
                        { "deeplink", deeplink.ToString() },
                        { "mode", "deeplink" }
                    };

                    foreach (KeyValuePair<string, string> kvp in cateData)
                    {
                        appControl.ExtraData?.Add(kvp.Key, kvp.Value);
                    }
                    AppControl.SendLaunchRequest(appControl);
                    Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS));
                    break;

                case ContentLaunchType.None:
                    ArtLog.E("It is not support to Launch Ambient Content!");
                    Bixby.Instance.CompleteExecutionRequestHandler(actionKey, GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE));
                    break;
            }
        }
    }
}
