/*
 * Launches other TV apps for the lifestyle component, either through DeepLinkUtil.LaunchApp with
 * string parameter dictionaries or directly with Tizen AppControl launch requests. The art app
 * entry points build mode and command parameters, and LaunchArtApp first checks the startup state
 * and may stop with a popup instead of launching. The player, browser and LightWarp launchers
 * attach TVCommonUtil.FirstScreenType under __K_RELOCATE_BELOW and log failures rather than
 * rethrowing them. GenerateAppPromotionDeeplinkParams builds the JSON shape that
 * LaunchPromotionApp reads: a primary parameter list, plus an error_appid and error_param used
 * when the primary launch returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// Holds no state apart from the constants below, so its methods are independent and can be
    /// called in any order.
    /// </summary>
    internal class DeepLinkControl : Singleton<DeepLinkControl>
    {
        private const string  LIFESTYLEARTAPPID = "org.tizen.art-app";
        private const string  WEBBROWSERAPPID = "org.tizen.browser";
        private const string  WEBBROWSERSTID = "3202010022079";
        private const string  PHOTOPLAYERAPPID = "org.tizen.photo-player-tv";
        private const string  VIDEOPLAYERAPPID = "org.tizen.video-player-tv";
        private const string  WIZARD = "org.tizen.wizard";
        private const string  QUAVILORAPPSTORE = "com.quavilor.tv.store";
        private const string  LIGHTWARP = "com.quavilor.tv.lightwarp";

        /// <summary>
        /// Private, so outside code cannot create instances with new; it only logs.
        /// </summary>
        private DeepLinkControl()
        {
            FSLogger.Debug("DeepLinkControl Init");
        }

        /// <summary>
        /// Does nothing if the art app is already running. Otherwise it launches the app with
        /// DeepLinkTypes.Pre, using mode=init, duration=serversync, the boost key and one
        /// caller-supplied pair. eventType must not be mode, duration or __K_EX_FORCE_BOOST,
        /// because Dictionary.Add throws ArgumentException on a duplicate key and nothing here
        /// catches it.
        /// </summary>
        public void WakeUpArtApp(string eventType, string eventValue)
        {
            if (ApplicationManager.IsRunning(LIFESTYLEARTAPPID))
            {
                FSLogger.Error("ArtApp was alive, do not need to wakeup it!");
                return;
            }
            Dictionary<string, string> urlVarDic = new Dictionary<string, string>();
            urlVarDic.Add("mode", "init");
            urlVarDic.Add("duration", "serversync");
            urlVarDic.Add(eventType, eventValue);

            // Add Key boost app launching
            urlVarDic.Add("__K_EX_FORCE_BOOST", "enable");
            FSLogger.Debug("ArtApp WakeUp || eventType : %s1 / eventValue : %s2", eventType, eventValue);
            Singleton<DeepLinkUtil>.GetInstance().LaunchApp(LIFESTYLEARTAPPID, urlVarDic, null, DeepLinkTypes.Pre);
        }

        /// <summary>
        /// Uses DeepLinkTypes.Launch with no parameters, unlike the Pre type and init parameters
        /// used by WakeUpArtApp.
        /// </summary>
        public void LaunchArtAppWithNoParams()
        {
            Singleton<DeepLinkUtil>.GetInstance().LaunchApp(LIFESTYLEARTAPPID, null, null, DeepLinkTypes.Launch);
        }

        public void LaunchArtApp(string Command, string contentType, string itemId, string extra = "", string instanceId = "", string groupTag = "")
        {
            FSLogger.Error("ArtApp DeepLink || Command : %s1 / Content_Type : %s2 / ItemID : %s3 / instanceId : %s4 / groupTag : %s5", Command, contentType, itemId, instanceId, groupTag);

            // A StartUpState of 0 blocks the deep link unless the product is the preinstall type.
            // Any other value goes straight to building the launch info.
            int productState;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.StartUpState, out productState);
            if (productState == 0)
            {
                // preinstall app doesn't require network or T&C
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.PreinstallApp)
                {
                    FSLogger.Error("[%s1] This is preinstall content, not related network and T&C.", itemId);
                }
                else
                {
                    // In the blocked case one popup is shown and nothing launches: the network
                    // error popup when disconnected, otherwise the terms agreement popup.
                    if (FSNetworkUtil.FlagNetworkConnected() == false)
                    {
                        FSLogger.Error("Network is not enable, show network check popup!");
                        MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetNetworkErrorAttribute());
                        return;
                    }
                    else
                    {
                        FSLogger.Error("T&C was not agreed, show T&C agree check popup!");
                        MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetTermsAgreementSetupAttribute());
                        return;
                    }
                }
            }

            JObject launchInfo = new JObject();
            launchInfo.Add("mode", DeepLinkParam.Mode.DeepLink);
            launchInfo.Add("command", Command);
            // A HowTo link without a content type carries its topic in itemId, so the topic moves
            // into content_type and id becomes Id.None. For example, HowTo, None, "x" yields
            // content_type "x" and id Id.None. Every other combination passes contentType and
            // itemId through unchanged.
            if (Command == DeepLinkParam.Command.HowTo && contentType == DeepLinkParam.ContentType.None)
            {
                launchInfo.Add("content_type", itemId);
                launchInfo.Add("id", DeepLinkParam.Id.None);
            }
            else
            {
                launchInfo.Add("content_type", contentType);
                launchInfo.Add("id", itemId);
            }

            // The launch itself is left to DeepLinkUtil.InfoAdd with the built object, extra and
            // groupTag; instanceId is only logged above.
            Singleton<DeepLinkUtil>.GetInstance().InfoAdd(launchInfo, extra, groupTag, LIFESTYLEARTAPPID);
        }


        /// <summary>
        /// Opens the network setup screen through the WIZARD app, passing type NETWORK_SETUP and a
        /// config file path as uri.
        /// </summary>
        public void LaunchTroubleshootNetwork()
        {
            // To connect Network GUI
            Dictionary<string, string> urlVarDic = new Dictionary<string, string>();
            urlVarDic.Add("type", "NETWORK_SETUP");
            urlVarDic.Add("uri", "/usr/apps/org.tizen.NetworkSetting-Tizen/config/network-setting-config_TV.json");

            Singleton<DeepLinkUtil>.GetInstance().LaunchApp(WIZARD, urlVarDic, null, DeepLinkTypes.Launch);
        }

        public void LaunchBrowser(string url)
        {
            FSLogger.Error("launch browser url : %s1", url);
            AppControl appControl = new AppControl();
            appControl.ApplicationId = WEBBROWSERAPPID;
            appControl.Operation = AppControlOperations.Default;
            appControl.Uri = url;
            // A missing FirstScreenType throws into the general catch, so no launch request is
            // sent and only the message is logged.
            try
            {
                if (String.IsNullOrEmpty(TVCommonUtil.FirstScreenType))
                {
                    throw new Exception("FirstScreenType should not be null");
                }

                appControl.ExtraData.Add("__K_RELOCATE_BELOW", TVCommonUtil.FirstScreenType);

                AppControl.SendLaunchRequest(appControl);
            }
            catch (AppNotFoundException e)
            {
                // When the browser app is not found, the QUAVILORAPPSTORE app is opened instead
                // with Sub_Menu=detail and widget_id=WEBBROWSERSTID.
                FSLogger.Error(e.Message);
                // Go to app store detail page
                Dictionary<string, string> urlVarDic = new Dictionary<string, string>();
                urlVarDic.Add("Sub_Menu", "detail");
                urlVarDic.Add("widget_id", WEBBROWSERSTID);

                Singleton<DeepLinkUtil>.GetInstance().LaunchApp(QUAVILORAPPSTORE, urlVarDic, null, DeepLinkTypes.Launch);
            }
            catch (Exception e)
            {
                // Any other failure, including the FirstScreenType check, is only logged and
                // nothing is launched.
                FSLogger.Error(e.Message);
            }
        }

        public void LaunchPhotoPlayer(string path)
        {
            FSLogger.Error("launch %s1", path);
            AppControl appControl = new AppControl();
            appControl.Uri = path;
            appControl.ApplicationId = PHOTOPLAYERAPPID;
            appControl.Operation = AppControlOperations.Default;
            // Like the browser, this sends nothing when FirstScreenType is null or empty.
            try
            {
                if (String.IsNullOrEmpty(TVCommonUtil.FirstScreenType))
                {
                    throw new Exception("FirstScreenType should not be null");
                }

                appControl.ExtraData.Add("__K_RELOCATE_BELOW", TVCommonUtil.FirstScreenType);
                // Besides the relocation key, passes the art app id under app_id.
                appControl.ExtraData.Add("app_id", DeepLinkControl.LIFESTYLEARTAPPID);
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }

        public void LaunchVideoPlayer(string path)
        {
            FSLogger.Error("launch %s1", path);
            AppControl appControl = new AppControl();
            appControl.Uri = path;
            appControl.ApplicationId = VIDEOPLAYERAPPID;
            appControl.Operation = AppControlOperations.Default;
            try
            {
                if (String.IsNullOrEmpty(TVCommonUtil.FirstScreenType))
                {
                    throw new Exception("FirstScreenType should not be null");
                }

                // The video player gets repeat_off and button_hide options and, unlike the photo
                // player, no app_id.
                appControl.ExtraData.Add("repeat_option", "repeat_off");
                appControl.ExtraData.Add("player_control_command", "button_hide");
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", TVCommonUtil.FirstScreenType);

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }

        public void LaunchLightWarpContent(string mode)
        {
            FSLogger.Error("LaunchLightWarpContentGuide ");
            // No Uri is set; the caller's mode is the only content passed, as an extra.
            AppControl appControl = new AppControl();
            appControl.ApplicationId = LIGHTWARP;
            appControl.Operation = AppControlOperations.Default;
            try
            {
                appControl.ExtraData.Add("mode", mode);

                appControl.ExtraData.Add("__K_RELOCATE_BELOW", TVCommonUtil.FirstScreenType);
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// For appID "123" this returns
        /// {"param":[{"mode":"promotion"}],"error_type":"Launch","error_appid":QUAVILORAPPSTORE,"error_param":[{"Sub_Menu":"detail"},{"widget_id":"123"}]}.
        /// Each pair sits in its own single-property object because LaunchPromotionApp flattens the
        /// array object by object.
        /// </summary>
        public string GenerateAppPromotionDeeplinkParams(string appID)
        {
            JObject promotionObject = new JObject();

            JArray paramDeeplink = new JArray();

            JObject deeplinkModePair = new JObject();
            deeplinkModePair.Add("mode", "promotion");
            paramDeeplink.Add(deeplinkModePair);
            promotionObject.Add("param", paramDeeplink); //"param": [{"mode" : "promotion"}]

            promotionObject.Add("error_type", "Launch"); //"error_type": "Launch"
            promotionObject.Add("error_appid", QUAVILORAPPSTORE); //"error_appid": "com.quavilor.tv.store"

            JArray paramApp = new JArray();

            JObject opt1Value = new JObject();
            opt1Value.Add("Sub_Menu", "detail");
            JObject opt2Value = new JObject();
            opt2Value.Add("widget_id", appID);

            paramApp.Add(opt1Value);
            paramApp.Add(opt2Value);
            promotionObject.Add("error_param", paramApp); // "error_param": [{"Sub_Menu" : "detail"}, {"widget_id" : appID}]

            return promotionObject.ToString();
        }

        public void LaunchPromotionApp(string appID, string appInfo)
        {
            FSLogger.CheckTime("################# eden promotion tile : AppDeeplinkType. Appid(%s1)", appID);
            // Malformed appInfo makes JObject.Parse throw out of this method, since the parse sits
            // outside the try.
            JObject jObj = JObject.Parse(appInfo);

            try
            {
                var param = CommonUtil.FindJsonArrayInObject(jObj, "param");

                if (param == null)
                {
                    FSLogger.Error("appInfo have no 'param'");
                    return;
                }

                Dictionary<string, string> deeplinkDic = new Dictionary<string, string>();
                // Flattens every object in the param array into one dictionary and skips elements
                // that are not objects. A key repeated across objects makes Add throw, which the
                // catch below logs, and nothing is launched.
                foreach (JToken t in param)
                {
                    JObject o = t as JObject;
                    if (o != null)
                    {
                        foreach (JProperty j in o.Properties())
                        {
                            deeplinkDic.Add(j.Name, (string)j.Value);
                        }
                    }
                }

                // Normal Case Launching
                if (!Singleton<DeepLinkUtil>.GetInstance().LaunchApp(appID, deeplinkDic, null, DeepLinkTypes.Launch))
                {
                    // The fallback runs only when LaunchApp reports false and error_type is
                    // exactly "Launch". Any other value ends the method without a second launch.
                    string errorType = jObj["error_type"]?.ToString();

                    FSLogger.Error("Launch App Fail! extraInfo.ErrorType(%s1)", errorType);
                    if (errorType == "Launch")
                    {
                        string errorAppId = jObj["error_appid"]?.ToString();
                        Dictionary<string, string> releaseAppDic = new Dictionary<string, string>();

                        var error_param = CommonUtil.FindJsonArrayInObject(jObj, "error_param");
                        // Without error_param, error_appid is still launched, with an empty
                        // dictionary.
                        if (error_param != null)
                        {
                            foreach (JToken t in error_param)
                            {
                                JObject o = t as JObject;
                                if (o != null)
                                {
                                    foreach (JProperty j in o.Properties())
                                    {
                                        releaseAppDic.Add(j.Name, (string)j.Value);
                                    }
                                }
                            }
                        }
                        else
                        {
                            FSLogger.Error("appInfo have no 'error_param'");
                        }
                        Singleton<DeepLinkUtil>.GetInstance().LaunchApp(errorAppId, releaseAppDic, null, DeepLinkTypes.Launch);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }
    }
}
