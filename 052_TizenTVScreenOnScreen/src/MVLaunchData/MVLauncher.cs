/*
 * Builds and sends Tizen app-control launch requests for the multiview app, the multi-HDMI app, TV
 * viewer apps and the multiview setup app. Public entry points log, check device configuration or
 * saved layouts, and then pass JSON payloads, comma-joined strings or dictionaries to private
 * helpers that fill AppControl.ExtraData and send the request. Saved-layout lookups reload the
 * SaveDataManager singleton from file on every call. TV viewer launches register an AppAllocator
 * request before sending and cancel it if the try block throws. The static boost object is created
 * lazily and shared by both boost helpers, and every public method logs any exception and rethrows
 * it.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Diagnostics;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    /// <summary>
    /// MVLauncher class.
    /// </summary>
    public class MVLauncher
    {
        /// <summary>
        /// State name matched exactly by CheckIfUltraWideLayout; when the current state has this
        /// name, the next state's name is examined instead.
        /// </summary>
        private const string MVSTATE_FULLSCREEN = "FullScreen";

        /// <summary>
        /// Substring looked for, case-sensitively, in the chosen state name to decide whether the
        /// layout is ultrawide.
        /// </summary>
        private const string MVSTATE_ULTRAWIDE = "ULTRAWIDE";

        /// <summary>
        /// Ratio strings sent as the ratio ExtraData value; RATIO_16_9 is also what
        /// GetScreenRatioValue returns when a map lookup fails.
        /// </summary>
        private const string RATIO_16_9 = "16_9";
        private const string RATIO_21_9 = "21_9";
        private const string RATIO_32_9 = "32_9";
        
        /// <summary>
        /// MV4K support positions counted as able to show UHD on the left screen; when an Android
        /// app is full screen and the model's position is not listed, IsNotSupportMVAppOnFullScreen
        /// reports the multiview launch as unsupported.
        /// </summary>
        private static List<SOSConfig.MV4KScreenPosition> UHDSupportModelOnLeftScreenList = new List<SOSConfig.MV4KScreenPosition>()
        {
            SOSConfig.MV4KScreenPosition.TWOSCREEN_LEFT,
            SOSConfig.MV4KScreenPosition.ALL,
        };

        /// <summary>
        /// Turns a ScreenRatio into the string placed in ExtraData; GetScreenRatioValue only ever
        /// looks up the 16:9 and 32:9 entries.
        /// </summary>
        private static Dictionary<ScreenRatio, string> ScreenRatioValueMap = new Dictionary<ScreenRatio, string>()
        {
            { ScreenRatio.RATIO_16_9, RATIO_16_9 },
            { ScreenRatio.RATIO_21_9, RATIO_21_9 },
            { ScreenRatio.RATIO_32_9, RATIO_32_9 },
        };

        /// <summary>
        /// Created on first use by either boost helper and kept for the life of the process, so
        /// later requests reuse the same instance.
        /// </summary>
        private static Tizen.TV.System.Boost.Boost boost = null;

        /// <summary>
        /// Launching the Multiview app with the MVLaunchData.
        /// </summary>
        /// <param name="launchData">launch by Local copy</param>
        public static void LaunchMultiView(MVLaunchData launchData)
        {
            FSLogger.Error("LaunchMultiView", "LaunchMultiView");
            try
            {
                // The whole launch data object goes out as JSON under the setup-app launch-by
                // value; unlike the MVLaunchBy overload this path skips the graphic-zoom,
                // full-screen and message checks and calls _LaunchMultiView directly.
                string payLoad = Newtonsoft.Json.JsonConvert.SerializeObject(launchData);
                _LaunchMultiView(MVLaunchConfig.EXTRADATA_LAUNCH_BY_VALUE_MVSETUPAPP, payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiView Exception: " + e.ToString());
                // The same exception object is rethrown after logging, so callers still see the
                // failure.
                throw e;
            }
        }

        /// <summary>
        /// Launching the Multiview app with the launch source and launch data
        /// </summary>
        /// <param name="launchBy">Launch By</param>
        /// <param name="launchData">Launch Data</param>
        public static MVLaunchResult LaunchMultiView(MVLaunchBy launchBy, string launchData)
        {
            FSLogger.Error("[MVP] LaunchMultiView launchBy:[" + launchBy.ToString() + "], launchData:[" + launchData + "]");
            try
            {
                // Graphic zoom is checked first, so when zoom is on and the full-screen app is
                // also unsupported the caller gets GRAPHIC_ZOOM; neither refusal throws, both come
                // back as a result code with nothing launched.
                if (IsGraphicZoomEnabled())
                {
                    return MVLaunchResult.GRAPHIC_ZOOM;
                }
                else if (IsNotSupportMVAppOnFullScreen())
                {
                    return MVLaunchResult.NOT_SUPPORTED_APP;
                }
                // SUCCESS only means the checks passed; the string overload can still stop without
                // launching when the network or disclaimer message is shown, and the result does
                // not reflect that.
                LaunchMultiView(launchBy.ToString(), launchData);
                return MVLaunchResult.SUCCESS;
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Send LaunchMultiView Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Force switch to Multiview State to show error bar by launching the Multiview app with the launch source and launch data
        /// </summary>
        /// <param name="launchBy">Launch By</param>
        /// <param name="launchData">Launch Data</param>
        public static void ForceToLaunchMultiView(MVLaunchBy launchBy, string launchData)
        {
            FSLogger.Error("[MVP] ForceToLaunchMultiView launchBy:[" + launchBy.ToString() + "], launchData:[" + launchData + "]");
            try
            {
                // Skips the graphic-zoom and full-screen checks that the result-returning overload
                // applies, but still passes through the network and disclaimer message checks.
                LaunchMultiView(launchBy.ToString(), launchData);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Send ForceToLaunchMultiView Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the Multiview app with the saved index.
        /// </summary>
        /// <param name="savedIndex">saved index</param>
        public static void LaunchMultiViewBySavedIndex(int savedIndex)
        {
            FSLogger.Error(string.Format("LaunchMultiViewBySavedIndex by Index {0}", savedIndex));
            try
            {
                // Reloaded from file before every lookup so the index is resolved against the
                // saved contents as they are now, not a cached copy.
                Singleton<MMOSaveData.SaveDataManager>.GetInstance().LoadFromFile();

                MMOSaveData.MMOSaveData savedItem = Singleton<MMOSaveData.SaveDataManager>.GetInstance().GetSaveDataByIndex(savedIndex);
                // A null item means the index has no entry; this is reported as
                // InvalidIndexException before the style is looked at.
                if (savedItem == null)
                {
                    FSLogger.Error(string.Format("Send LaunchMultiViewBySavedIndex Exception: InvalidIndexException({0})", savedIndex));
                    throw new MVException.InvalidIndexException(savedIndex);
                }

                // Multiview launches require a multiview style; an item whose style is NONE (for
                // example one saved only as a multi-HDMI layout) is rejected here.
                if(savedItem.style == MMOSaveData.MMOStyle.NONE)
                {
                    FSLogger.Error("Send LaunchMultiViewBySavedIndex Exception: InvalidMultiViewTypeException(" + savedItem.mledStyle.ToString() + ")");
                    throw new MVException.InvalidMultiViewTypeException(savedItem.mledStyle.ToString());
                }

                // Only the index is sent, wrapped in MVLaunchSavedInfo and serialized to JSON; the
                // multiview app reads the layout itself under the saved-preview launch-by value.
                MVLaunchSavedInfo info = new MVLaunchSavedInfo(savedIndex);
                string payLoad = Newtonsoft.Json.JsonConvert.SerializeObject(info);
                _LaunchMultiView(MVLaunchConfig.EXTRADATA_LAUNCH_BY_VALUE_SAVED_PREVIEW, payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiViewBySavedIndex Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the Multiview app with the saved name.
        /// </summary>
        /// <param name="savedName">saved name</param>
        public static void LaunchMultiViewBySavedName(string savedName)
        {
            FSLogger.Error("LaunchMultiViewBySavedName by SavedName " + savedName);
            try
            {
                Singleton<MMOSaveData.SaveDataManager>.GetInstance().LoadFromFile();
                // GetIndexByName gives -1 for an unknown name, and that index then goes straight
                // into GetSaveDataByIndex.
                int savedIndex = Singleton<MMOSaveData.SaveDataManager>.GetInstance().GetIndexByName(savedName);
                MMOSaveData.MMOSaveData savedItem = Singleton<MMOSaveData.SaveDataManager>.GetInstance().GetSaveDataByIndex(savedIndex);

                // The -1 check runs before the null-item check, so an unknown name is reported as
                // SavedNameNotFoundException rather than InvalidIndexException.
                if (savedIndex == -1)
                {
                    FSLogger.Error("Send LaunchMultiViewBySavedName Exception: SavedNameNotFoundException(" + savedName + ")");
                    throw new MVException.SavedNameNotFoundException(savedName);
                }

                if (savedItem == null)
                {
                    FSLogger.Error(string.Format("Send LaunchMultiViewBySavedName Exception: InvalidIndexException({0})", savedIndex));
                    throw new MVException.InvalidIndexException(savedIndex);
                }

                if (savedItem.style == MMOSaveData.MMOStyle.NONE)
                {
                    FSLogger.Error("Send LaunchMultiViewBySavedName Exception: InvalidMultiViewTypeException(" + savedItem.mledStyle.ToString() + ")");
                    throw new MVException.InvalidMultiViewTypeException(savedItem.mledStyle.ToString());
                }

                // The resolved index, not the name, is what reaches the multiview app, matching
                // LaunchMultiViewBySavedIndex.
                MVLaunchSavedInfo info = new MVLaunchSavedInfo(savedIndex);
                string payLoad = Newtonsoft.Json.JsonConvert.SerializeObject(info);
                _LaunchMultiView(MVLaunchConfig.EXTRADATA_LAUNCH_BY_VALUE_SAVED_PREVIEW, payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiViewBySavedName Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the MultiHDMI by preset. it can use preset only
        /// </summary>
        /// <param name="launchType">MultoHDMI Mode, PIP or PBP</param>
        public static void LaunchMultiHDMIByPresetType(MultiHDMIPresetType launchType)
        {
            FSLogger.Error("LaunchMultiHDMI");
            try
            {
                // The preset's enum name is used as the layout ID as it stands, so the multi-HDMI
                // app receives the member name of the preset.
                _LaunchMultiHDMIByLayoutId(launchType.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiHDMI Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the MultiHDMI by launch Data
        /// </summary>
        /// <param name="launchData">launch by Local copy</param>
        public static void LaunchMultiHDMI(MVLaunchData launchData)
        {
            FSLogger.Error("LaunchMultiHDMI with MVLaunchData");
            try
            {
                // Converted to MMOSaveData first so both LaunchMultiHDMI overloads end in the same
                // custom-layout request.
                MMOSaveData.MMOSaveData saveData = MVDataConverter.FromMVLaunchData.ToMMOSaveData(launchData);
                _LaunchMultiHDMIBySaveData(saveData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiHDMI Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the MultiHDMI by launch Data
        /// </summary>
        /// <param name="launchData">launch by Local copy</param>
        public static void LaunchMultiHDMI(MMOSaveData.MMOSaveData launchData)
        {
            FSLogger.Error("LaunchMultiHDMI with MMOSaveData");
            try
            {
                // Sent as given with no style validation, unlike the saved-index and saved-name
                // paths.
                _LaunchMultiHDMIBySaveData(launchData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiHDMI Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the MultiHDMI with saved data by index
        /// </summary>
        /// <param name="savedIndex">saved index</param>
        public static void LaunchMultiHDMIBySavedIndex(int savedIndex)
        {
            FSLogger.Error(string.Format("LaunchMultiHDMIBySavedIndex {0}", savedIndex));
            try
            {
                Singleton<MMOSaveData.SaveDataManager>.GetInstance().LoadFromFile();
                MMOSaveData.MMOSaveData savedItem = Singleton<MMOSaveData.SaveDataManager>.GetInstance().GetSaveDataByIndex(savedIndex);

                if (savedItem == null)
                {
                    FSLogger.Error(string.Format("Send LaunchMultiHDMIBySavedIndex Exception: InvalidIndexException({0})", savedIndex));
                    throw new MVException.InvalidIndexException(savedIndex);
                }

                // Multi-HDMI launches check mledStyle rather than style; both NONE and MAX are
                // refused, so only values strictly between them pass.
                if(savedItem.mledStyle == MMOSaveData.MLEDStyle.NONE || savedItem.mledStyle == MMOSaveData.MLEDStyle.MAX)
                {
                    FSLogger.Error("Send LaunchMultiHDMIBySavedIndex Exception: InvalidMultiViewTypeException(" + savedItem.style.ToString() + ")");
                    throw new MVException.InvalidMultiViewTypeException(savedItem.style.ToString());
                }

                // The payload is the saved-value constant, a comma, then the item's name, so even
                // a lookup by index reaches the app as a name; a layout named Desk gives the
                // saved-value constant followed by ",Desk".
                string payLoad = MVLaunchConfig.EXTRADATA_MLED_LAYOUTID_SAVED_VALUE + "," + savedItem.name;
                _LaunchMultiHDMIByLayoutId(payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiHDMIBySaved Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the MultiHDMI with saved data by name
        /// </summary>
        /// <param name="savedName">saved name</param>
        public static void LaunchMultiHDMIBySavedName(string savedName)
        {
            FSLogger.Error("LaunchMultiHDMIBySavedName " + savedName);
            try
            {
                Singleton<MMOSaveData.SaveDataManager>.GetInstance().LoadFromFile();
                int savedIndex = Singleton<MMOSaveData.SaveDataManager>.GetInstance().GetIndexByName(savedName);
                MMOSaveData.MMOSaveData savedItem = Singleton<MMOSaveData.SaveDataManager>.GetInstance().GetSaveDataByIndex(savedIndex);

                // As in the multiview path, the not-found check comes before the null-item check,
                // so an unknown name is reported by name.
                if (savedIndex == -1)
                {
                    FSLogger.Error("Send LaunchMultiHDMIBySavedName Exception: SavedNameNotFoundException(" + savedName + ")");
                    throw new MVException.SavedNameNotFoundException(savedName);
                }

                if (savedItem == null)
                {
                    FSLogger.Error(string.Format("Send LaunchMultiHDMIBySavedName Exception: InvalidIndexException({0})", savedIndex));
                    throw new MVException.InvalidIndexException(savedIndex);
                }

                if(savedItem.mledStyle == MMOSaveData.MLEDStyle.NONE || savedItem.mledStyle == MMOSaveData.MLEDStyle.MAX)
                {
                    FSLogger.Error("Send LaunchMultiHDMIBySavedName Exception: InvalidMultiViewTypeException(" + savedItem.style.ToString() + ")");
                    throw new MVException.InvalidMultiViewTypeException(savedItem.style.ToString());
                }

                // Built the same way as in LaunchMultiHDMIBySavedIndex, so both entry points send
                // identical requests for the same saved item.
                string payLoad = MVLaunchConfig.EXTRADATA_MLED_LAYOUTID_SAVED_VALUE + "," + savedItem.name;
                _LaunchMultiHDMIByLayoutId(payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiHDMIBySaved Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// MultiviewSetup App Launch with value and give build details
        /// </summary>
        /// <param name="payLoad">Dictionary of keyValues</param>
        public static MVLaunchResult LaunchMultiViewSetupApp(Dictionary<string, string> payLoad)
        {
            FSLogger.Error("[MVP] LaunchMultiViewSetupApp " + payLoad.ToString());
            try
            {
                // Graphic zoom wins over every other condition, as in LaunchMultiView.
                if (IsGraphicZoomEnabled())
                {
                    return MVLaunchResult.GRAPHIC_ZOOM;
                }
                else if (IsNotSupportMVAppOnFullScreen() && !IsSetupAppInFullScreen())
                {
                    return MVLaunchResult.NOT_SUPPORTED_APP;
                }

                // Goes through AppLauncher with the dictionary as given; no message check, boost
                // request or ExtraData constants are involved on this path.
                LaunchMultiViewSetupAppWithPayLoad(payLoad);
                return MVLaunchResult.SUCCESS;
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchMultiHDMIBySaved Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Force switch to Multiview State to show error bar, MultiviewSetup App Launch with value and give build details
        /// </summary>
        /// <param name="payLoad">Dictionary of keyValues</param>
        public static void ForceToLaunchMultiViewSetupApp(Dictionary<string, string> payLoad)
        {
            FSLogger.Error("[MVP] ForceToLaunchMultiViewSetupApp " + payLoad.ToString());
            try
            {
                // Skips both the graphic-zoom and full-screen checks and launches the setup app
                // directly.
                LaunchMultiViewSetupAppWithPayLoad(payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Send ForceToLaunchMultiView Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the Multiview app with the MVLaunchSourceInfo.
        /// </summary>
        /// <param name="screenPosition">MVS Position</param>
        /// <param name="sourceInfo">Multiview Source Info</param>
        /// <exception cref="MVException.InvalidMVScreenTypeException">Invalid Screen Exception</exception>
        /// <exception cref="MVException.InvalidSourceInfoException">Invalid Source Info Exception</exception>
        public static void LaunchTVViewerAppWithSourceInfo(
            MVInfo.MVScreenPosition screenPosition,
            MVLaunchSourceInfo sourceInfo,
            string ratio = "")
        {
            FSLogger.Error(string.Format("LaunchTVViewerAppWithSourceInfo Position:[{0}] Ratio:[{1}]", screenPosition, ratio));
            try
            {
                // Position is validated before the source info, so an Invalid position with null
                // info reports the screen type exception.
                if (screenPosition == MVInfo.MVScreenPosition.Invalid)
                {
                    FSLogger.Error("Send LaunchTVViewerAppWithSourceInfo Exception: InvalidScreenPositionTypeException");
                    throw new MVException.InvalidMVScreenTypeException(screenPosition.ToString());
                }

                if (sourceInfo == null)
                {
                    FSLogger.Error("Send LaunchTVViewerAppWithSourceInfo Exception: InvalidSourceInfoException");
                    throw new MVException.InvalidSourceInfoException(screenPosition.ToString());
                }

                // An empty ratio is passed on, and the private helper then derives it from the
                // screen position and state machine.
                _LaunchTVViewerAppWithSourceInfo(screenPosition, sourceInfo, ratio);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchTVViewerAppWithSourceInfo Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the Multiview app with the MVLaunchSourceInfo. App ID is optional
        /// </summary>
        /// <param name="screenPosition">MVS Position</param>
        /// <param name="sourceInfo">Multiview Source Info</param>
        /// <param name="appID">TVViewer App ID</param>
        /// <exception cref="MVException.InvalidMVScreenTypeException">Invalid Screen Exception</exception>
        /// <exception cref="MVException.InvalidSourceInfoException">Invalid Source Info Exception</exception>
        public static void LaunchTVViewerAppWithSourceInfo(
            MVInfo.MVScreenPosition screenPosition,
            MVLaunchSourceInfo sourceInfo,
            string ratio,
            string appID)
        {
            FSLogger.Error(string.Format("LaunchTVViewerAppWithSourceInfo Position:[{0}] Ratio:[{1}] AppID:[{2}]", screenPosition, ratio, appID));
            try
            {
                if (screenPosition == MVInfo.MVScreenPosition.Invalid)
                {
                    FSLogger.Error("Send LaunchTVViewerAppWithSourceInfo Exception: InvalidScreenPositionTypeException");
                    throw new MVException.InvalidMVScreenTypeException(screenPosition.ToString());
                }

                if (sourceInfo == null)
                {
                    FSLogger.Error("Send LaunchTVViewerAppWithSourceInfo Exception: InvalidSourceInfoException");
                    throw new MVException.InvalidSourceInfoException(screenPosition.ToString());
                }

                // A null or empty appID is treated as absent by the helper, which then asks
                // MVMultiHDMIManager for the viewer app.
                _LaunchTVViewerAppWithSourceInfo(screenPosition, sourceInfo, ratio, appID);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchTVViewerAppWithSourceInfo Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Launching the Multiview app with the source.
        /// </summary>
        /// <param name="screenPosition">MVS Position</param>
        /// <param name="sourceType">Source Type (MVSourceType)</param>
        /// <exception cref="MVException.InvalidMVScreenTypeException">Invalid Screen Exception</exception>
        public static void LaunchTVViewerAppWithSource(MVInfo.MVScreenPosition screenPosition, string sourceType)
        {
            FSLogger.Error(string.Format("LaunchTVViewerAppWithSource Position:[{0}] Source:[{1}]", screenPosition, sourceType));
            try
            {
                if (screenPosition == MVInfo.MVScreenPosition.Invalid)
                {
                    FSLogger.Error("Send LaunchTVViewerAppWithSource Exception: InvalidScreenPositionTypeException");
                    throw new MVException.InvalidMVScreenTypeException(screenPosition.ToString());
                }

                // Unlike the source-info overloads, there is no null check on sourceType here; it
                // is passed straight to the helper.
                _LaunchTVViewerAppWithSource(screenPosition, sourceType);
            }
            catch (Exception e)
            {
                FSLogger.Error("Send LaunchTVViewerAppWithSource Exception: " + e.ToString());
                throw e;
            }
        }

#region Private Method
        /// <summary>
        /// Builds the multiview launch request; if the new AppControl has no ExtraData it logs and
        /// returns without sending and without throwing, so callers cannot tell a launch was
        /// skipped.
        /// </summary>
        private static void _LaunchMultiView(string launchBy, string launchData)
        {
            try
            {
                AppControl control = new AppControl();
                control.Operation = "http://tizen.org/appcontrol/operation/default";
                control.ApplicationId = MVLaunchConfig.MULTIVIEW_APPID;
                if (control.ExtraData == null)
                {
                    FSLogger.Error("something wrong ExtraData == null");
                    return;
                }

                // Launch-by is always sent; it tells the multiview app how to read the launch data
                // that follows.
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_LAUNCH_BY_KEY, launchBy);
                
                // An empty launchData leaves the launch-data key out completely instead of sending
                // an empty value.
                if (!launchData.Equals(string.Empty))
                {
                    control.ExtraData.Add(MVLaunchConfig.EXTRADATA_LAUNCH_DATA_KEY, launchData);
                }

                // The force-boost and loading-bar flags are added on every multiview launch from
                // this helper.
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_FORCE_BOOST_KEY, MVLaunchConfig.EXTRADATA_FORCE_BOOST_VALUE);
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_LAUNCH_WITH_LOADING_BAR, MVLaunchConfig.EXTRADATA_LAUNCH_WITH_LOADING_BAR_VALUE);

                FSLogger.Error("Send LaunchMultiView Request LaunchData: " + launchData);
                FSLogger.Error("=====================================================");
                // The boost request comes before SendLaunchRequest; its failures are logged inside
                // the boost helper and never stop the launch.
                BoostRequestWhenLaunchingMultiview();
                FSLogger.Error("=====================================================");
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] _LaunchMultiView Exception: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Sends a layout ID, either a preset name or the saved-value string, to the multi-HDMI
        /// app; the relocate-below value names the TV viewer app.
        /// </summary>
        private static void _LaunchMultiHDMIByLayoutId(string layoutID)
        {
            FSLogger.Error("Launch : " + layoutID);
            try
            {
                AppControl control = new AppControl();
                control.Operation = "http://tizen.org/appcontrol/operation/default";
                control.ApplicationId = MVLaunchConfig.MULTIHDMI_APPID;

                if (control.ExtraData == null)
                {
                    FSLogger.Error("something wrong ExtraData == null");
                    return;
                }

                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_MLED_LAYOUTID_KEY, layoutID);
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_RELOCATE_BELOW_KEY, MVLaunchConfig.TV_VIEWER_APPID);

                FSLogger.Error("Send LaunchMultiHDMI Request LayoutID: " + layoutID);
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Used for ad-hoc layouts: the layout-ID key carries the custom marker and the full save
        /// data travels as JSON under the custom-data key.
        /// </summary>
        private static void _LaunchMultiHDMIBySaveData(MMOSaveData.MMOSaveData data)
        {
            FSLogger.Error("Launch : CUSTOM");
            try
            {
                AppControl control = new AppControl();
                control.Operation = "http://tizen.org/appcontrol/operation/default";
                control.ApplicationId = MVLaunchConfig.MULTIHDMI_APPID;

                if (control.ExtraData == null)
                {
                    FSLogger.Error("something wrong ExtraData == null");
                    return;
                }

                string customData = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_MLED_LAYOUTID_KEY, MVLaunchConfig.EXTRADATA_MLED_LAYOUTID_CUSTOM);
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_MLED_LAYOUT_CUSTOM_DATA_KEY, customData);
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_RELOCATE_BELOW_KEY, MVLaunchConfig.TV_VIEWER_APPID);

                FSLogger.Error("Send LaunchMultiHDMI Request LAYOUT_CUSTOM_DATA: " + customData);
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Resolves the viewer app ID and canonical source, may turn PBP mode on, registers the
        /// allocation, fills ExtraData from the source info, boosts the app, then sends; an empty
        /// app ID ends the call quietly with nothing allocated.
        /// </summary>
        private static void _LaunchTVViewerAppWithSourceInfo(MVInfo.MVScreenPosition screenPosition, MVLaunchSourceInfo sourceInfo, string ratio = "", string viewerAppID = "")
        {
            FSLogger.Error(string.Format("Launch pos:[{0}] ratio:[{1}] viewerAppID:[{2}]", screenPosition, ratio, viewerAppID));
            // Starts as the caller's ID so the catch block has an ID to cancel even if the failure
            // happens before the app ID is resolved.
            string tvviewerAppID = viewerAppID;
            try
            {
                string sourceType = sourceInfo.change_source;

                Tizen.TV.Broadcast.TVService.Types.Source src;
                // Parsing ignores case, and Enum.TryParse also accepts numeric strings; strings
                // that do not parse only get an app ID when they equal the TV or TVPlus constants
                // exactly, otherwise the ID becomes empty.
                if (!Enum.TryParse(sourceInfo.change_source, true, out src))
                {
                    FSLogger.Error(sourceInfo.change_source + " can't parse the Source Enum.");
                    tvviewerAppID = (sourceInfo.change_source == MVLaunchConfig.SOURCE_TV || sourceInfo.change_source == MVLaunchConfig.SOURCE_TVPLUS)
                        ? MVLaunchConfig.TV_VIEWER_APPID : string.Empty;
                }
                else
                {
                    // An explicit viewerAppID overrides the manager's choice, and the source is
                    // rewritten to the enum's declared name so input casing does not reach the PBP
                    // checks.
                    tvviewerAppID = string.IsNullOrEmpty(viewerAppID) ? Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().GetTVViewerAppID(src, screenPosition) : viewerAppID;
                    sourceType = src.ToString();
                }

                // A quiet return: nothing has been allocated yet, so there is nothing to cancel.
                if (string.IsNullOrEmpty(tvviewerAppID))
                {
                    FSLogger.Error("Fail to launch TVViewerApp. AppID is empty or null");
                    return;
                }

                FSLogger.Error("SourceType:[" + sourceType.ToString() + "]");
                // Either manager check is enough to switch PBP mode on; this helper never switches
                // it off.
                if (Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().CheckIfPBPModeShouldBeOn(screenPosition, sourceType) ||
                    Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().CheckIfMultiHDMIModeShouldBeOn(screenPosition, sourceType))
                {
                    Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().SetPBPMode(true);
                }

                // Allocation happens before the AppControl is built so that any later exception
                // can be undone by CancelAllocRequest in the catch block.
                Singleton<AppAllocator>.GetInstance().AllocRequest(screenPosition, tvviewerAppID);

                AppControl control = new AppControl();
                control.Operation = "http://tizen.org/appcontrol/operation/default";
                control.ApplicationId = tvviewerAppID;

                if (control.ExtraData == null)
                {
                    FSLogger.Error("Invalid Error");
                    return;
                }

                // The mode value is the possibly remapped source from GetSourceType, lowercased,
                // so TV with a service ID is sent as the lowercased TVPlus constant.
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_MULTIVIEW_MODE_KEY, GetSourceType(sourceInfo, sourceType).ToLowerInvariant());
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_CALLER_ID_KEY, MVLaunchConfig.MULTIVIEW_APPID);
                // The service ID, unique key, major and minor entries are each added only when
                // non-empty, so the viewer app sees only the fields the caller filled in.
                if(!string.IsNullOrEmpty(sourceInfo.change_source_with_svcid))
                {
                    control.ExtraData.Add(MVLaunchConfig.EXTRADATA_SOURCE_SERVICE_ID_KEY, sourceInfo.change_source_with_svcid);
                }

                if(!string.IsNullOrEmpty(sourceInfo.uniqueKey))
                {
                    control.ExtraData.Add("uniqueKey", sourceInfo.uniqueKey);
                }

                if(!string.IsNullOrEmpty(sourceInfo.major))
                {
                    control.ExtraData.Add("major", sourceInfo.major);
                }

                if(!string.IsNullOrEmpty(sourceInfo.minor))
                {
                    control.ExtraData.Add("minor", sourceInfo.minor);
                }

                // A caller-supplied ratio wins; otherwise Screen1 in an ultrawide layout gets 32_9
                // and everything else gets 16_9.
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_RATIO_KEY, string.IsNullOrEmpty(ratio)? GetScreenRatioValue(screenPosition) : ratio);

                // Logs every ExtraData pair before sending; OrEmptyIfNull turns a null key list
                // into no iterations.
                foreach (var key in control.ExtraData.GetKeys().OrEmptyIfNull())
                {
                    control.ExtraData.TryGet(key, out string value);
                    FSLogger.Error("ExtraData : [" + key + "]/[" + value + "]");
                }

                // Boost problems are logged and swallowed inside BoostRequestByAppId, so the
                // launch request is still sent.
                BoostRequestByAppId(tvviewerAppID);

                FSLogger.Error("Send _LaunchTVViewerAppWithSourceInfo Request AppID:[" + tvviewerAppID + "] Source:[" + sourceType.ToString() + "]");
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                // Undoes the allocation for this position and ID before rethrowing, so a failed
                // send does not leave the slot reserved.
                Singleton<AppAllocator>.GetInstance().CancelAllocRequest(screenPosition, tvviewerAppID);
                throw e;
            }
        }

        /// <summary>
        /// Same flow as the source-info helper, but with no explicit app ID, no optional service or
        /// channel fields, and a ratio always derived from the position.
        /// </summary>
        private static void _LaunchTVViewerAppWithSource(MVInfo.MVScreenPosition screenPosition, string source)
        {
            FSLogger.Error(string.Format("Launch pos:[{0}] source:[{1}]", screenPosition, source));
            // Starts empty, so a failure before the ID is resolved cancels with an empty ID.
            string tvviewerAppID = string.Empty;
            try
            {
                string sourceType = source;

                Tizen.TV.Broadcast.TVService.Types.Source src;
                if (!Enum.TryParse(source, true, out src))
                {
                    FSLogger.Error(source + " can't parse the Source Enum.");
                    tvviewerAppID = (source == MVLaunchConfig.SOURCE_TV || source == MVLaunchConfig.SOURCE_TVPLUS) 
                        ? MVLaunchConfig.TV_VIEWER_APPID : string.Empty;
                }
                else
                {
                    // The manager always chooses the viewer app for a parsed source, since this
                    // path takes no caller override.
                    tvviewerAppID = Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().GetTVViewerAppID(src, screenPosition);
                    sourceType = sourceType.ToString();
                }

                if (string.IsNullOrEmpty(tvviewerAppID))
                {
                    FSLogger.Error("Fail to launch TVViewerApp. AppID is empty or null");
                    return;
                }

                FSLogger.Error("SourceType:[" + sourceType.ToString() + "]");
                if (Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().CheckIfPBPModeShouldBeOn(screenPosition, sourceType) || 
                    Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().CheckIfMultiHDMIModeShouldBeOn(screenPosition, sourceType))
                {
                    Singleton<MVMultiHDMI.MVMultiHDMIManager>.GetInstance().SetPBPMode(true);
                }

                Singleton<AppAllocator>.GetInstance().AllocRequest(screenPosition, tvviewerAppID);

                AppControl control = new AppControl();
                control.Operation = "http://tizen.org/appcontrol/operation/default";
                control.ApplicationId = tvviewerAppID;

                if (control.ExtraData == null)
                {
                    FSLogger.Error("Invalid Error");
                    return;
                }

                // Uses the overload without source info, which maps TV to RF every time because
                // there is no service ID to look at.
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_MULTIVIEW_MODE_KEY, GetSourceType(sourceType).ToLowerInvariant());
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_CALLER_ID_KEY, MVLaunchConfig.MULTIVIEW_APPID);
                control.ExtraData.Add(MVLaunchConfig.EXTRADATA_RATIO_KEY, GetScreenRatioValue(screenPosition));

                foreach (var key in control.ExtraData.GetKeys().OrEmptyIfNull())
                {
                    control.ExtraData.TryGet(key, out string value);
                    FSLogger.Error("ExtraData : [" + key + "]/[" + value + "]");
                }

                BoostRequestByAppId(tvviewerAppID);

                FSLogger.Error("Send _LaunchTVViewerAppWithSource Request AppID:[" + tvviewerAppID + "] Source:[" + source + "]");
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                Singleton<AppAllocator>.GetInstance().CancelAllocRequest(screenPosition, tvviewerAppID);
                throw e;
            }
        }

        /// <summary>
        /// Decides whether the current full-screen app blocks multiview: an empty entry point
        /// allows it and home-in-full blocks it; after that the Android, AirPlay-in-MV and
        /// entry-point rules apply in that order.
        /// </summary>
        private static bool IsNotSupportMVAppOnFullScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(MVLaunchConfig.VCONF_ENTRY_POINT, out string entryPoint);
            FSLogger.Error("[MVP] [" + MVLaunchConfig.VCONF_ENTRY_POINT + "]:" + entryPoint);

            if(string.IsNullOrEmpty(entryPoint))
            {
                return false;
            }
            else if(SOSConfig.IsHomeInFull)
            {
                return true;
            }

            bool isMVSupportOnAndroidApp;

            // IsAndroidAppInFullScreen is true only when the Android app also supports multiview;
            // an Android app without support falls through to the entry-point checks below.
            if (IsAndroidAppInFullScreen(out isMVSupportOnAndroidApp))
            {
                // Even a supported Android app is refused when the model cannot show UHD on the
                // left screen or the Android service provider check has not passed.
                if (!UHDSupportModelOnLeftScreenList.Contains(SOSConfig.MV4KSupportPosition))
                {
                    FSLogger.Error("This model does not support UHD on left screen.");
                    return true;
                }
                else if (!SOSConfig.IsAndroidServiceProviderPass)
                {
                    FSLogger.Error("Android service provider fail.");
                    return true;
                }
                else
                {
                    return !isMVSupportOnAndroidApp;
                }
            }
            else if (SOSConfig.IsAirPlaySupportedInMV)
                return entryPoint.Equals("false");
            else
                return entryPoint.Equals("false") || IsAirPlayAppInFullScreen();
        }

        private static bool IsGraphicZoomEnabled()
        {
            // Any non-zero config value counts as enabled; only 0 means off.
            FSConfigAdapter.GetInstance().GetConfigInt(MVLaunchConfig.VCONF_GRAPHIC_ZOOM, out int isEnable);
            FSLogger.Error(string.Format("[MVP] IsGraphicZoomEnabled isEnable:{0}", isEnable));
            return isEnable == 0 ? false : true;
        }

        private static bool IsSetupAppInFullScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(MVLaunchConfig.VCONF_CURRENT_FULLSCREEN_APP_ID, out string currentFullScreenAppID);
            FSLogger.Error("[MVP] [" + MVLaunchConfig.VCONF_CURRENT_FULLSCREEN_APP_ID + "]:" + currentFullScreenAppID);
            // An empty or missing full-screen app ID gives false; the match is exact and
            // case-sensitive.
            return (!string.IsNullOrEmpty(currentFullScreenAppID) && currentFullScreenAppID.Equals(MVLaunchConfig.MULTIVIEW_SETUP_APPID));
        }

        private static bool IsAirPlayAppInFullScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(MVLaunchConfig.VCONF_CURRENT_FULLSCREEN_APP_ID, out string currentFullScreenAppID);
            FSLogger.Error("[MVP] [" + MVLaunchConfig.VCONF_CURRENT_FULLSCREEN_APP_ID + "]:" + currentFullScreenAppID);
            // Same exact comparison as IsSetupAppInFullScreen, against the AirPlay app ID.
            return (!string.IsNullOrEmpty(currentFullScreenAppID) && currentFullScreenAppID.Equals(MVLaunchConfig.AIRPLAY_APPID));
        }

        private static bool IsAndroidAppInFullScreen(out bool isMVSupport)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(MVLaunchConfig.VCONF_CURRENT_FULLSCREEN_APP_ID, out string currentFullScreenAppID);
            FSLogger.Error("[MVP] [" + MVLaunchConfig.VCONF_CURRENT_FULLSCREEN_APP_ID + "]:" + currentFullScreenAppID);

            // Cleared first so every return path leaves a defined value; the return value always
            // equals isMVSupport.
            isMVSupport = false;

            if (!string.IsNullOrEmpty(currentFullScreenAppID) && currentFullScreenAppID.Equals(MVLaunchConfig.ANDROID_LAUNCHER_APPID))
            {
                // Asked only when the Android launcher holds full screen; an empty Android app ID
                // falls through to false.
                string androidAppId = Tizen.TV.Application.Android.AppContext.GetCurrentAndroidApplicationId();
                if (!string.IsNullOrEmpty(androidAppId))
                {
                    isMVSupport = Tizen.TV.Android.Utils.ConfigManager.IsMultiviewSupportAndroidApp(androidAppId);
                    FSLogger.Error(string.Format("[MVP] AndroidAppID:{0} IsMVSupport:{1}", androidAppId, isMVSupport));
                    return isMVSupport;
                }
            }

            return false;
        }

        private static void LaunchMultiView(string launchBy, string launchData)
        {
            try
            {
                FSLogger.Debug("LaunchMultiView: " + MVLaunchConfig.MULTIVIEW_APPID);

                // The network check runs before the disclaimer check; when Show returns true for
                // either, the launch is dropped silently with no exception.
                if (Message.Show(Message.Type.NetworkDisable, MVLaunchConfig.MULTIVIEW_APPID, false))
                {
                    FSLogger.Debug("NetworkDisable return");
                    return;
                }
                if (Message.Show(Message.Type.DisclaimerWarning, MVLaunchConfig.MULTIVIEW_APPID, false))
                {
                    FSLogger.Debug("DisclaimerWarning return");
                    return;
                }

                _LaunchMultiView(launchBy, launchData);
                // Timing marker logged only after a request was actually sent, since the early
                // returns skip it.
                FSLogger.CheckTime("[MVP] App Launch END");
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] LaunchMultiView Exception: " + e.ToString());
                throw e;
            }
        }

        private static void LaunchMultiViewSetupAppWithPayLoad(Dictionary<string, string> payLoad)
        {
            try
            {
                // The payload dictionary is handed to AppLauncher unchanged; the false argument is
                // passed through as is.
                AppLauncher.LaunchApp(MVLaunchConfig.MULTIVIEW_SETUP_APPID, payLoad, false);
                FSLogger.CheckTime("[MVP] Multiview Setup App Launch END");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Maps a source to the mode string for the viewer app: tunerless and MLED multiview models
        /// keep it unchanged. TVPlus stays TVPlus only when supported, otherwise lowercased RF, and
        /// TV becomes lowercased TVPlus when a service ID is present, otherwise lowercased RF.
        /// </summary>
        private static string GetSourceType(MVLaunchSourceInfo sourceInfo, string sourceType)
        {
            FSLogger.Error("GetSourceType sourceType:[" + sourceType.ToString() + "] source:[" + sourceInfo.change_source.ToString() + "] service id:[" + sourceInfo.change_source_with_svcid + "]");

            if (SOSConfig.ExistTuner == false)
            {
                FSLogger.Error("This model is tunerless model");
                return sourceType;
            }

            if (SOSConfig.IsSupportMLEDMultiview == true)
            {
                FSLogger.Error("This model support MLED Multiview");
                return sourceType;
            }

            // Compared ignoring case, so a source already normalized to its enum name still
            // matches the TVPlus and TV constants.
            if (sourceType.Equals(MVLaunchConfig.SOURCE_TVPLUS, StringComparison.OrdinalIgnoreCase))
            {
                FSLogger.Error(string.Format("SourceType is {0}. TVPlus Support:[{1}]", MVLaunchConfig.SOURCE_TVPLUS, SOSConfig.IsTVPlusSupport));
                return SOSConfig.IsTVPlusSupport ? sourceType : MVLaunchConfig.SOURCE_RF.ToLowerInvariant();
            }
            else if (sourceType.Equals(MVLaunchConfig.SOURCE_TV, StringComparison.OrdinalIgnoreCase))
            {
                return string.IsNullOrEmpty(sourceInfo.change_source_with_svcid) ? MVLaunchConfig.SOURCE_RF.ToLowerInvariant() : MVLaunchConfig.SOURCE_TVPLUS.ToLowerInvariant();
            }

            return sourceType;
        }

        /// <summary>
        /// Same rules without source info, so TV always becomes RF; results are not lowercased here
        /// because the caller lowercases them.
        /// </summary>
        private static string GetSourceType(string sourceType)
        {
            FSLogger.Error("GetSourceType source:[" + sourceType + "]");

            if (SOSConfig.ExistTuner == false)
            {
                FSLogger.Error("This model is tunerless model");
                return sourceType;
            }

            if (SOSConfig.IsSupportMLEDMultiview == true)
            {
                FSLogger.Error("This model support MLED Multiview");
                return sourceType;
            }

            if (sourceType.Equals(MVLaunchConfig.SOURCE_TVPLUS, StringComparison.OrdinalIgnoreCase))
            {
                FSLogger.Error(string.Format("SourceType is {0}. TVPlus Support:[{1}]", MVLaunchConfig.SOURCE_TVPLUS, SOSConfig.IsTVPlusSupport));
                return SOSConfig.IsTVPlusSupport ? sourceType : MVLaunchConfig.SOURCE_RF;
            }
            else if (sourceType.Equals(MVLaunchConfig.SOURCE_TV, StringComparison.OrdinalIgnoreCase))
            {
                return MVLaunchConfig.SOURCE_RF;
            }

            return sourceType;
        }

        private static bool CheckIfUltraWideLayout()
        {
            // Reads the state machine singleton; the current state's name decides unless it is the
            // full-screen state.
            string cur = Singleton<StateMachine.StateMachine>.GetInstance().CurState.Name;

            if (cur.Equals(MVSTATE_FULLSCREEN))
            {
                // During full screen the next state's name is used, so a pending ultrawide layout
                // already counts as ultrawide.
                cur = Singleton<StateMachine.StateMachine>.GetInstance().NextState.Name;
            }

            // Case-sensitive substring test, so any state whose name contains ULTRAWIDE qualifies.
            return cur.Contains(MVSTATE_ULTRAWIDE);
        }

        private static string GetScreenRatioValue(MVInfo.MVScreenPosition screenPosition) {
            // 16:9 is the default for every position; only Screen1 can be switched to 32:9.
            ScreenRatio ratio = ScreenRatio.RATIO_16_9;

            // For example, Screen1 while the state name contains ULTRAWIDE gives 32_9, while
            // Screen2 in the same state keeps 16_9.
            if (screenPosition == MVInfo.MVScreenPosition.Screen1 && CheckIfUltraWideLayout())
            {
                ratio = ScreenRatio.RATIO_32_9;
            }

            if (ScreenRatioValueMap.TryGetValue(ratio, out string result))
            {
                return result;
            }

            // Reached only if the map lacks the chosen ratio; the fallback keeps the ratio key
            // from ever being empty.
            FSLogger.Error(string.Format("Fail to get Ratio value. ratio:[{0}]", ratio));
            return RATIO_16_9;
        }

        /// <summary>
        /// Sends a CSFS increase boost for the multiview app tagged with this process's ID; any
        /// exception is logged and dropped so the launch that follows still goes ahead.
        /// </summary>
        private static void BoostRequestWhenLaunchingMultiview()
        {
            try
            {
                FSLogger.InfoC("BoostRequestWhenLaunchingMultiview");

                if (boost == null)
                    boost = new Tizen.TV.System.Boost.Boost();


                // The Process handle is disposed by the using block once the ID has been read.
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    int pid = currentProcess.Id;

                    Tizen.TV.System.Boost.BoostCsfsInfo boostCsfsInfo = new Tizen.TV.System.Boost.BoostCsfsInfo();
                    boostCsfsInfo.parent.frameworkType = Tizen.TV.System.Boost.BoostTypeFramework.CSFS;
                    boostCsfsInfo.csfsEvent = Tizen.TV.System.Boost.BoostCsfsEvent.Increase;
                    boostCsfsInfo.boostingTimeMs = 0;

                    boost.BoostRequestByAppId(MVLaunchConfig.MULTIVIEW_APPID, pid, out boostCsfsInfo);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, "BoostRequestWhenLaunchingMultiview");
            }
        }

        /// <summary>
        /// Sends a multiview boost for the given viewer app with this process's ID; failures are
        /// logged and not rethrown.
        /// </summary>
        private static void BoostRequestByAppId(string appId)
        {
            try
            {
                FSLogger.InfoC("BoostRequestByAppId: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, appId);

                // Shares the lazily created instance with BoostRequestWhenLaunchingMultiview, so
                // whichever runs first creates it.
                if (boost == null)
                    boost = new Tizen.TV.System.Boost.Boost();


                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    int pid = currentProcess.Id;

                    Tizen.TV.System.Boost.BoostMultiviewInfo boostMultiviewInfo = new Tizen.TV.System.Boost.BoostMultiviewInfo();
                    boostMultiviewInfo.parent.frameworkType = Tizen.TV.System.Boost.BoostTypeFramework.Multiview;
                    boostMultiviewInfo.multiviewEvent = Tizen.TV.System.Boost.BoostMultiviewEvent.Normal;
                    boostMultiviewInfo.boostingTimeMs = 0;

                    boost.BoostRequestByAppId(appId, pid, out boostMultiviewInfo);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, "BoostRequestByAppId");
            }
        }

        #endregion
    }
}
