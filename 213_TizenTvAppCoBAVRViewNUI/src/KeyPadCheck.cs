/*
 * Validates the launch parameters of an on-screen keypad, chooses which keypad layout and view
 * kind to show, and decides which buttons to hide. Results live in shared static state:
 * ViewTypes.realPadType and ViewTypes.viewType, the DisUseKey flags, and the private isTVMode and
 * support flags here. The Check methods return false to tell the caller to stop, and most of them
 * first raise EventMgr's exit event. DecideKeyLayout refines the layout that CheckType stored and
 * reads the isTVMode value set by CheckContex. CheckDisusedKeys is then asked about each key,
 * using flags written by GetRunningCondtion, DecideKeyLayout and CheckDisuseZiggoKey.
 */
using System;
using System.Diagnostics;
using Tizen.TV.System.Mbr;
using Tizen.TV.NUI.Component;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    class KeyPadCheck
    {
        /// <summary>
        /// Written only by CheckContex and read by the fallback branch of DecideKeyLayout. When
        /// true, a default or EPG number pad becomes a TTX or zapping layout; when false, it
        /// becomes a channel or plain number layout. It starts as true, so the TV branch is taken
        /// if CheckContex never ran.
        /// </summary>
        static bool isTVMode = true;
        /// <summary>
        /// GetRunningCondtion resets this to false just before IsDisusedKeys reads it, so that path
        /// always marks the volume key as disused.
        /// </summary>
        static bool isSupportVolumeKey = false;
        /// <summary>
        /// Cached by DecideKeyLayout only in the generic MBR option branch, where it selects among
        /// the regional MBR option layouts.
        /// </summary>
        static int countryId = 0;
        /// <summary>
        /// Refreshed from CheckApi.IsSupportSecert in GetRunningCondtion; when false, IsDisusedKeys
        /// hides the secure key.
        /// </summary>
        static bool isSupportSecret = false;
        public static NUIApp NuiApp { get; set; } = null;
        /// <summary>
        /// GetRunningCondtion clears this just before IsDisusedKeys runs, so on that path the
        /// toggle key always ends up disused.
        /// </summary>
        public static bool isSupportTogle123Key = false;
        /// <summary>
        /// Cached landscape flag, refreshed by both GetSettingsMode and GetLandScapeMode from
        /// EnviromentCheck.
        /// </summary>
        public static bool IsLandScapeMode { get; set; } = false;
        public static int LaunchTimes { get; set; }

        public static string PreRealPadType { get; set; } = null;

        public enum SCColorType
        {
            EColor_Black = 1,
            EColor_Metal = 2,
            EColor_White = 3,
        }

        enum SCColors
        {
            BLACK_ECONOMIC,
            SILVER_PREMINUM,
            WHITE_LIFESTYLE,
            WHITE_ECONOMIC,
            WALL_MODE,
            WHITE_SERIF,
            WHITE_SERO,
            WHITE_SERIF_2018
        }

        enum SkipDoneType
        {
            SKIP_DONE_DEFAULT = 0,
            SKIP_DONE = 1,
            DONT_SKIP_AND_GENERATE_OK_KEY = 2,
        }

        public static bool IsSupportDownloadAble { get; set; } = false;
        public static bool IsUpdateMbrKeyCodeSet { get; set; } = false;

        /// <summary>
        /// Layout names that count as option pads: CheckType gives E_VIEW_OPTION to any type string
        /// that exactly equals one of these and is not handled by its own switch cases. A new
        /// option layout left out of this list keeps its previous view type instead.
        /// </summary>
        private static readonly string[] OptionKeyLayouts = new string[] {
                ResourceDef.LayoutS1377,
                ResourceDef.LayoutDirecTVContent,
                ResourceDef.LayoutDirecTVUI,
                ResourceDef.LayoutS3377EPG,
                ResourceDef.LayoutS0775,
                ResourceDef.LayoutC0858,
                ResourceDef.LayoutC2378,
                ResourceDef.LayoutC5248,
                ResourceDef.LayoutC3478,
                ResourceDef.LayoutC5248Content,
                ResourceDef.LayoutC5248UIColor,
                ResourceDef.LayoutC5248UINoColor,
                ResourceDef.LayoutC3478Content,
                ResourceDef.LayoutC3478UI,
                ResourceDef.LayoutTvNOPVRWatching,
                ResourceDef.LayoutTvPVRWatching,
                ResourceDef.LayoutTvPVRRecording,
                ResourceDef.LayoutTvPVRTimeshifting,
                ResourceDef.LayoutTvPlusWatching,
                ResourceDef.LayoutBDQuavilor,
                ResourceDef.LayoutBDOthers,
                ResourceDef.LayoutHTSQuavilor,
                ResourceDef.LayoutHTSOthers,
                ResourceDef.LayoutHDMICec,
                ResourceDef.LayoutMBROPTXbox,
                ResourceDef.LayoutMBROptBDDefault,
                ResourceDef.LayoutMBROptHTSDefault,
                ResourceDef.LayoutMBROPTDefault,
                ResourceDef.LayoutOPTDefault,
                ResourceDef.LayoutEPGOPTDefault,
                ResourceDef.LayoutEPGOptRecord,
                ResourceDef.LayoutEPGOptStop,
                ResourceDef.LayoutEPGOPTAntenna,
                ResourceDef.LayoutMRBOPTDefaultUS,
                ResourceDef.LayoutMBROPTDefaultKR,
                ResourceDef.LayoutMRBOPTDefaultEU,
                ResourceDef.LayoutMRBOPTUHDBDDEFAULT,
                ResourceDef.LayoutDish,
                ResourceDef.LayoutATT,
                ResourceDef.LayoutVerizon,
                ResourceDef.LayoutOllehTV_C5248,
                ResourceDef.LayoutOllehTV_C3478,
                ResourceDef.LayoutMbrOptOthers,
                ResourceDef.LayoutTvKey,
        };

        /// <summary>
        /// check force exit flag is set
        ///
        /// </summary>
        public static bool CheckForceExit(string force_exit)
        {
            // Only the exact lowercase string "true" forces an exit; null, empty or any other
            // spelling lets the launch go on. This path only releases the direction keys and
            // returns false, without raising the exit event the other checks fire.
            if (force_exit == "true")
            {
                CommLogger.Error("force exit, hide other app function-osd!");
                KeyMap.Instance.UnGrabDirectionKey();

                return false;
            }

            return true;
        }

        public static bool CheckTouchControl()
        {
            // Returns false after raising the exit event when touch is off on an LFD product, or
            // on an IWB product that is not a PenSee model. Every other product returns true
            // without asking whether touch is enabled.
            if (TVProductCheck.IsSupportLFDProduct())
            {
                if (!TVProductCheck.IsTouchEnabled())
                {
                    CommLogger.Error("Touch Control is Off, LFD don't support Numberpad.");
                    EventMgr.Instance.OnExitEvent(false, false);
                    return false;
                }
            }
            else if (TVProductCheck.IsSupportIWB()) // PenSee Also support Wearless : Only IWB(63") doesn't support KeyPad
            {
                if (!TVProductCheck.IsPenSeeProduct())
                {
                    // Touch state is queried only on non-PenSee IWB models; PenSee models pass
                    // whatever their touch state is.
                    bool touchEnable = TVProductCheck.IsTouchEnabled();
                    CommLogger.Debug($"touchEnable : {touchEnable}");

                    if (!touchEnable)
                    {
                        CommLogger.Error("Touch Control is Off, LFD don't support Numberpad.");
                        EventMgr.Instance.OnExitEvent(false, false);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// check the launched type
        /// </summary>

        public static bool CheckTypeIsOption(string type)
        {
            // Linear scan with ordinal string equality, so a match must be exact in case and
            // content; no entry matched gives false.
            for (int i = 0; i < OptionKeyLayouts.Length; i++)
            {
                if (type == OptionKeyLayouts[i])
                {
                    return true;
                }
            }

            return false;
        }

        public static bool CheckType(string type, string tts, string launch_mode)
        {
            // Runs two switches on the raw type. The first maps launcher names such as "full" or
            // "number" to a layout and view; unknown names pass through unchanged as realPadType.
            // The second sets viewType for names that are layout identifiers. For example, "color"
            // takes the first default (realPadType "color"), then the second switch sets
            // E_VIEW_COLOR. After that come the PNP, color-key and option-transfer checks, any of
            // which can exit.
            if (type != null)
            {
                switch (type)
                {
                    case "SETTING":
                        ViewTypes.realPadType = "SETTING";
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_SETTING;
                        break;
                    case "full":
                        ViewTypes.realPadType = ResourceDef.LayoutNumDefault;
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        break;
                    case "full_epg":
                        ViewTypes.realPadType = ResourceDef.LayoutTVEgp;
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        break;
                    case "number":
                        ViewTypes.realPadType = ResourceDef.LayoutNumSpin;
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        break;
                    case "number_zip":
                        // With tts equal to SKIP_TTS, a zip request gets the PIN layout instead; a
                        // null or other tts value keeps the zip layout.
                        if (tts != null && tts == ResourceDef.SKIP_TTS)
                        {
                            //check for numpinpad
                            ViewTypes.realPadType = ResourceDef.LayoutNumPin;
                            ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        }
                        else
                        {
                            ViewTypes.realPadType = ResourceDef.LayoutNumZip;
                            ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        }
                        break;
                    case "playback":
                        //check for External-Player
                        CommLogger.Error($"MBR: {MbrCheck.IsMbrMode()},WebApp Running: {CheckApi.isAppRunning}, ActiveSource: {MbrCheck.IsCecHasActiveSource()}, OTT:{MbrCheck.IsMbrOttDevice()}");
                        // && binds tighter than ||, so the app exits in two cases: when none of
                        // MHEG, a running web app, MBR mode or an active CEC source is present, or
                        // whenever the device is an MBR OTT device, whatever the other states are.
                        if (!SourceCheck.IsMhegRunning() && !CheckApi.isAppRunning && !MbrCheck.IsMbrMode() &&
                            !MbrCheck.IsCecHasActiveSource() || MbrCheck.IsMbrOttDevice())
                        {
                            CommLogger.Error("Don't Support Playback OSD, App Will Exit!!");
                            EventMgr.Instance.OnExitEvent(true, false);
                            return false;
                        }

                        // Even when a playback source exists, multiview must also allow playback,
                        // otherwise the app exits the same way.
                        if (!MutiView.CheckMutiViewPlayBack())
                        {
                            CommLogger.Error("Don't Support Playback OSD, App Will Exit!!");
                            EventMgr.Instance.OnExitEvent(true, false);
                            return false;
                        }

                        ViewTypes.realPadType = "playback";
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_PLAYBACK;
                        break;
                    case "playback_mheg":
                    // These names skip both source checks of the plain "playback" case and go
                    // straight to the playback view.
                    case "playback_data_service":
                        ViewTypes.realPadType = "playback";
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_PLAYBACK;
                        break;
                    case "NUM_PIN":
                        ViewTypes.realPadType = ResourceDef.LayoutNumPin;
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        break;
                    default:
                        // Unknown names become the layout verbatim while viewType keeps its
                        // earlier value, so the second switch below must assign it.
                        ViewTypes.realPadType = type;
                        break;
                }

                CommLogger.Error($"CheckType: {type} , {ViewTypes.realPadType} , {ViewTypes.viewType}");

                switch (type)
                {
                    case "NUM_SPIN":
                    case "NUM_PIN":
                    case "NUM_IP":
                    case "NUM_ZIP":
                    case "NUM_WEB":
                    case "NUM_DEFAULT":
                    case "NUM_CH_EDIT":
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        break;
                    case "TV_ZAPPING":
                    case "TV_TTX":
                    case "TV_EPG":
                    case "MBR_NUM_DEFAULT":
                    case "NUM_DEFAULT_TTX":
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        break;
                    case "playback":
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_PLAYBACK;
                        break;
                    case "color":
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_COLOR;
                        break;
                    case "secret":
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_SECRET;
                        break;
                    default:
                        // A type that is neither listed above nor in OptionKeyLayouts leaves
                        // ViewTypes.viewType as it was before this call, since that field is
                        // static.
                        if (CheckTypeIsOption(type))
                        {
                            ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_OPTION;
                        }
                        break;
                }

                CommLogger.Error($"CheckType: {type} , {ViewTypes.realPadType} , {ViewTypes.viewType}");

                // Reached through "full", or through a raw type equal to that layout constant.
                // Showing the full number pad while PNP runs exits the app, unless the global
                // launch mode is "init".
                if (ViewTypes.realPadType != null && ViewTypes.realPadType == ResourceDef.LayoutNumDefault)
                {
                    if (EntryParameters.launch_mode != "init" && CheckApi.CheckDuringPnp())
                    {
                        CommLogger.Error("Cannot support press 123 during PNP, App Will Exit!!");
                        EventMgr.Instance.OnExitEvent(true, false);
                        return false;
                    }
                }
            }

            CommLogger.Error($"CheckType: {type} , {ViewTypes.realPadType} , {ViewTypes.viewType}");

            // Runs even when type is null, in which case viewType is whatever an earlier step
            // left. A color view exits when the product has neither separated nor combined color
            // keys.
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_COLOR)
            {
                if (!TVProductCheck.HasSeparatedColorKey() && !TVProductCheck.HasCombinedColorKey())
                {
                    CommLogger.Error("Cannot support Onscreen remote because Luxo don't support color pad!");
                    EventMgr.Instance.OnExitEvent(true, false);
                    return false;
                }
            }

            try
            {
                CommLogger.Error($"CheckType: {type} , {ViewTypes.realPadType} , {ViewTypes.viewType}");

                if (TVProductCheck.HasSeparatedColorKey() || TVProductCheck.HasCombinedColorKey())
                {
                    // A true result means the option key has to be sent again, so this launch is
                    // dropped with an exit. Any exception from these lookups is only logged, and
                    // CheckType then returns true.
                    if (KeyPadMemory.CheckTransferOption(ViewTypes.realPadType, ViewTypes.viewType))
                    {
                        CommLogger.Error("Need Send Option Key again.");

                        // Launch Option again. Discard Device App Launch
                        EventMgr.Instance.OnExitEvent(true, false);
                        return false;
                    }
                }

                CommLogger.Error($"CheckType: {type} , {ViewTypes.realPadType} , {ViewTypes.viewType}");
            }
            catch (Exception e)
            {
                CommLogger.Error($"Fail to Get PreferenceLoc:{e}");
            }

            CommLogger.Error($"CheckType: {type} , {ViewTypes.realPadType} , {ViewTypes.viewType}");

            return true;
        }

        /// <summary>
        /// check the launched type context
        ///
        /// </summary>
        ///
        public static bool CheckContex(string context)
        {
            // A null context is treated like "tv": MBR mode gives non-TV mode, otherwise TV mode,
            // whether or not the EPG is running. For "other", TV mode is set only when the EPG
            // state equals 1. Any other string raises the exit event and returns false.
            if (context == null || context == "tv")
            {
                if (MbrCheck.IsMbrMode())
                {
                    CommLogger.Debug("[MBR] MBR mode is true [MBR]");
                    isTVMode = false;
                }
                else if (EnviromentCheck.GetEPGState() == 1)
                {
                    CommLogger.Debug("[EPG] epg is running [EPG]");
                    isTVMode = true;
                }
                else
                {
                    CommLogger.Debug("[MBR] MBR mode is false [MBR]");
                    isTVMode = true;
                }
            }
            else if (context == "other")
            {
                if (EnviromentCheck.GetEPGState() == 1)
                {
                    isTVMode = true;
                }
                else
                {
                    isTVMode = false;
                }
            }
            else
            {
                CommLogger.Debug("invalid context");
                EventMgr.Instance.OnExitEvent(true, false);

                return false;
            }

            return true;
        }

        /// <summary>
        /// check the launched cmd
        ///
        /// </summary>
        ///
        public static bool CheckCmd(string cmd)
        {
            // "hide" normally tears the pad down and returns false so the caller stops. It drops
            // focus in both managers, hides the app, clears the two show flags in vconf and the
            // pad-show flag, raises the exit event with both arguments true, and removes stored
            // key memory for the number, option and setting views.
            if (cmd == "hide")
            {
                if (EntryParameters.launch_mode == "menu_exit")
                {
                    // Exception to hiding: a menu_exit launch with a non-empty type other than the
                    // PIN or IP layout returns true and keeps running.
                    if (!string.IsNullOrEmpty(EntryParameters.type) && EntryParameters.type != ResourceDef.LayoutNumPin && EntryParameters.type != ResourceDef.LayoutNumIp)
                    {
                        CommLogger.Error("launch mode is menu_exit. don't exit!");
                        return true;
                    }
                }

                CommLogger.Error("hide number keypad");
                BtnFocMgr.Instance.killFocus(true);
                FocusMgr.Instance.killFocus();
                AppStates.OnAppHide(AppEntry.Instance.App);

                Tizen.TV.System.Vconf.SetIntAsync("memory/function-osd/number_pad_show", 0);
                Tizen.TV.System.Vconf.SetIntAsync("memory/function-osd/virtual_remote_show", 0);

                CheckApi.SetPadShowVconf(0);
                EventMgr.Instance.OnExitEvent(true, true);

                KeyMemory.Remove(CheckApi.GetFileType(ViewTypes.ViewType.E_VIEW_NUMBER), true);
                KeyMemory.Remove(CheckApi.GetFileType(ViewTypes.ViewType.E_VIEW_OPTION), true);
                KeyMemory.Remove(CheckApi.GetFileType(ViewTypes.ViewType.E_VIEW_SETTING), true);
                return false;
            }
            else if (cmd != null && cmd != "show")
            {
                CommLogger.Error("invalid cmd");
                EventMgr.Instance.OnExitEvent(true, false);
                return false;
            }

            return true;
        }

        public static void GetRunningCondtion(string launch_mode)
        {
            // Resets the toggle and volume support flags, refreshes the secret support flag, then
            // recomputes the DisUseKey flags from them. The launch_mode argument is not read here.
            CommLogger.Debug("GetRunningCondtion");

            isSupportTogle123Key = false;
            isSupportVolumeKey = false;

            isSupportSecret = CheckApi.IsSupportSecert();
            CommLogger.Debug("GetRunningCondtion");
            IsDisusedKeys();
        }

        /// <summary>
        /// the decision of keypad layout
        /// </summary>
        public static void DecideKeyLayout()
        {
            // Refines the layout that CheckType chose. First, TV-key option layouts are remapped.
            // Then an if/else chain runs where only the first matching branch applies: MHEG/HbbTV
            // on tv-viewer, multiview focused on another app, a running web app, a tvctx-manager
            // caller, an HDMI source with MBR support, and finally the TV/EPG fallback.
            CommLogger.Error($"----------{MbrCheck.IsMbrMode()}, {ViewTypes.realPadType}------------------");

            // Reset on every call so it is true only when the MHEG/HbbTV branch below picks the
            // TTX layout.
            CheckApi.isMhegHbbtvTTXType = false;
            bool isTtxSupported = EnviromentCheck.IsSupportTTX();

            string focusedAppId = CheckApi.CurrentFullAppId;
            CommLogger.Info($"viewType {ViewTypes.viewType}, CheckApi.isAppRunning {CheckApi.isAppRunning}" +
                $",IsMutiView {MutiView.IsMutiView}, focusedAppId {focusedAppId} ");

            // The three PVR option layouts collapse into LayoutTvKey, and the original state is
            // kept in the record, timeshift and stop flags that CheckDisusedKeys reads later.
            // NOPVR hides all three buttons; Recording and Timeshifting hide record and timeshift
            // but show stop; Watching hides only stop.
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION && CheckApi.TVKeyAppSupport())
            {
                if (ViewTypes.realPadType == ResourceDef.LayoutTvNOPVRWatching)
                {
                    DisUseKey.IsDisusedBtnRecord = true;
                    DisUseKey.IsDisusedBtnTimeShift = true;
                    DisUseKey.IsDisusedBtnStop = true;
                    ViewTypes.realPadType = ResourceDef.LayoutTvKey;
                }
                else if (ViewTypes.realPadType == ResourceDef.LayoutTvPVRRecording
                    || ViewTypes.realPadType == ResourceDef.LayoutTvPVRTimeshifting)
                {
                    DisUseKey.IsDisusedBtnRecord = true;
                    DisUseKey.IsDisusedBtnTimeShift = true;
                    DisUseKey.IsDisusedBtnStop = false;
                    ViewTypes.realPadType = ResourceDef.LayoutTvKey;
                }
                else if (ViewTypes.realPadType == ResourceDef.LayoutTvPVRWatching)
                {
                    DisUseKey.IsDisusedBtnStop = true;
                    DisUseKey.IsDisusedBtnRecord = false;
                    DisUseKey.IsDisusedBtnTimeShift = false;
                    ViewTypes.realPadType = ResourceDef.LayoutTvKey;
                }
            }

            // Applies only when MHEG or HbbTV is active and tv-viewer launched the pad, with no
            // multiview or with multiview focused on the main or sub tv-viewer. Only number views
            // change here; option views keep their layout.
            if (SourceCheck.CheckMhegOrHbbtv() && EntryParameters.appID == "org.tizen.tv-viewer"
                && (!MutiView.IsMutiView || MutiView.IsMutiView && (MutiView.FocusId == "org.tizen.tv-viewer" || MutiView.FocusId == "org.tizen.tv-viewer-sub1")))
            {
                if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER)
                {
                    if (isTtxSupported)
                    {
                        CheckApi.isMhegHbbtvTTXType = true;
                        ViewTypes.realPadType = ResourceDef.LayoutTVTtx;
                    }
                    else
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutNumDefault;
                    }
                }
            }
            else if (MutiView.IsMutiView && MutiView.FocusId != "org.tizen.tv-viewer" && MutiView.FocusId != "org.tizen.tv-viewer-sub1")
            {
                // Multiview focused on some other app: a running web app gets the web number pad,
                // otherwise the default number pad, and option views get the generic option layout
                // in both cases.
                if (CheckApi.isAppRunning)
                {
                    if (ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_OPTION)
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutNumWeb;
                    }
                    else
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutOPTDefault;
                    }
                }
                else
                {
                    if (ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_OPTION)
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutNumDefault;
                    }
                    else
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutOPTDefault;
                    }
                }
            }
            //in case of HBBTV, use default web app
            else if (CheckApi.isAppRunning && !MutiView.IsMutiView)
            {
                // Same mapping as the multiview case, for a single view with a web app running.
                if (ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_OPTION)
                {
                    ViewTypes.realPadType = ResourceDef.LayoutNumWeb;
                }
                else
                {
                    ViewTypes.realPadType = ResourceDef.LayoutOPTDefault;
                }
            }
            else if (EntryParameters.appID == "tvctx-manager" && focusedAppId != "org.tizen.epg" && focusedAppId != "org.tizen.pvrplayer")
            {
                // For tvctx-manager, unless the EPG or PVR player has focus, the layout chosen by
                // CheckType is kept as is.
                CommLogger.Debug($"{ViewTypes.realPadType}");
            }
            //for HDMI CEC
            else if (SourceCheck.GetSourceType()?.Contains("SOURCE_TYPE_HDMI") == true && Tizen.TV.System.Mbr.Mbr.IsSupported())
            {
                // A null source type makes the ?. expression null, which is not equal to true, so
                // such a source falls through to the final else. Outside MBR mode, both number and
                // option layouts stay unchanged in this branch.
                if (ViewTypes.realPadType == ResourceDef.LayoutNumDefault)
                {
                    if (MbrCheck.IsMbrMode())
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutMbrNumDefault;
                        CommLogger.Debug("[LOAD] MBR Number Mode");
                    }
                    CommLogger.Debug($"{ViewTypes.realPadType}");
                }
                else
                {
                    if (MbrCheck.IsMbrMode())
                    {
                        if (ViewTypes.realPadType == ResourceDef.LayoutMBROPTDefault
                            || ViewTypes.realPadType == ResourceDef.LayoutOPTDefault)
                        {
                            CommLogger.Debug("[LOAD] MBR Option Mode");

                            // In generic activity mode, dtvType is tested before country: dtvType
                            // 1 always gives the EU layout. Otherwise countryId 0 gives the US
                            // layout, 2 gives the KR layout, and any other value gives
                            // LayoutMBROPTDefault.
                            if (MbrCheck.GetMbrActiveMode() == MbrActivityMode.Generic)
                            {
                                countryId = EnviromentCheck.GetCountryId();
                                int dtvType = EnviromentCheck.GetDtvType();

                                if (dtvType == 1)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMRBOPTDefaultEU;
                                }
                                else if (countryId == 0)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMRBOPTDefaultUS;
                                }
                                else if (countryId == 2)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMBROPTDefaultKR;
                                }
                                else
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMBROPTDefault;
                                }
                            }
                            else // HDMI CEC
                            {
                                // Activity modes map to device-class layouts: both Xbox modes
                                // share one layout, HomeTheater, AvPlayer and Game share the HTS
                                // layout, BdPlayer gets the BD layout, and any other mode falls
                                // back to LayoutMBROPTDefault.
                                if (MbrCheck.GetMbrActiveMode() == MbrActivityMode.XboxOne ||
                                    MbrCheck.GetMbrActiveMode() == MbrActivityMode.XboxSmall)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMBROPTXbox;
                                }
                                else if (MbrCheck.GetMbrActiveMode() == MbrActivityMode.HomeTheater ||
                                    MbrCheck.GetMbrActiveMode() == MbrActivityMode.AvPlayer ||
                                    MbrCheck.GetMbrActiveMode() == MbrActivityMode.Game)
                                {
                                    // HTS, AVPlayer : Same LayoutMBROptHTSDefault
                                    ViewTypes.realPadType = ResourceDef.LayoutMBROptHTSDefault;
                                }
                                else if (MbrCheck.GetMbrActiveMode() == MbrActivityMode.BdPlayer)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMBROptBDDefault;
                                }
                                else
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutMBROPTDefault;
                                }
                            }
                        }
                    }
                    else
                    {
                        CommLogger.Debug($"{ViewTypes.realPadType}");
                    }
                }
            }
            else
            {
                // Only the default number and EPG layouts are rewritten here; every other layout
                // keeps what CheckType chose. An EPG state of 1 forces the EPG layout.
                if (ViewTypes.realPadType == ResourceDef.LayoutNumDefault ||
                    ViewTypes.realPadType == ResourceDef.LayoutTVEgp)
                {
                    if (EnviromentCheck.GetEPGState() == 1)
                    {
                        ViewTypes.realPadType = ResourceDef.LayoutTVEgp;
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                    }
                    else
                    {
                        if (ViewTypes.realPadType == ResourceDef.LayoutNumDefault
                            && EntryParameters.launch_mode == "color2pads")
                        {
                            // A color2pads launch of the default number pad returns early, keeping
                            // that layout and skipping the final log line.
                            ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;

                            return;
                        }
                        else
                        {
                            // In TV mode, TTX support picks the TTX pad and no TTX support picks
                            // the zapping pad. Outside TV mode, TTX support picks the TTX number
                            // pad in the channel view, which makes CheckDoneKey hide Done. Without
                            // TTX, the plain number pad is used and viewType is left unchanged.
                            if (isTVMode)
                            {
                                if (isTtxSupported)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutTVTtx;
                                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                                }
                                else
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutTVZapping;
                                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                                }
                            }
                            else
                            {
                                if (isTtxSupported)
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutNumDefaultTtx;
                                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_CHANNEL;
                                    // Handle launch_mode = display_number from KeyPad
                                    if (EntryParameters.launch_mode != null &&
                                        EntryParameters.launch_mode.Contains("display_number"))
                                    {
                                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                                    }
                                }
                                else
                                {
                                    ViewTypes.realPadType = ResourceDef.LayoutNumDefault;
                                }

                            }
                        }
                    }
                }
                else
                {
                    CommLogger.Debug($"Type is {ViewTypes.viewType}. Selected keypad layout is {ViewTypes.realPadType}");
                }
            }

            CommLogger.Debug($"Type is {ViewTypes.viewType}. Selected keypad layout is {ViewTypes.realPadType}");
        }

        /// <summary>
        /// Decide whether the  key should be deleted.
        ///
        /// </summary>
        ///
        public static bool CheckDisusedKeys(string key, bool isDownloadAble = false)
        {
            // The test switch short-circuits every check, so no key is ever hidden.
            if (ResourceDef.TestUnusedKeys)
            {
                return false;
            }

            // The || chain stops at the first true term, so the MBR key-code lookup runs only when
            // CheckDefaultColorKey returned false. Record, timeshift and stop flags come from
            // DecideKeyLayout; CI menu and signal info come from CheckDisuseZiggoKey; most of the
            // others come from IsDisusedKeys.
            bool disused = CheckDefaultColorKey(key) || CheckMbrKeysDisused(key, isDownloadAble) || CheckDoneKey(key) ||
                (key == ResourceDef.BtnToggleColor && DisUseKey.IsDisuseToggleKey) ||
                (key == ResourceDef.BtnVolume && DisUseKey.IsDisuseVolumeKey) ||
                (key == ResourceDef.BtnSecure && DisUseKey.IsDisuseSecureKey) ||
                (key == ResourceDef.BtnRecordings && DisUseKey.IsDisusedRecondingsKey) ||
                (key == ResourceDef.BtnDTVPlay && DisUseKey.IsDisusedBtnDTVPlayKey) ||
                (key == ResourceDef.BtnChList && DisUseKey.IsDisusedBtnCHListKey) ||
                (key == ResourceDef.BtnCIMenue && DisUseKey.IsDisuseCIMenuKey) ||
                (key == ResourceDef.BtnSignalInfo && DisUseKey.IsDisuseSignalInfoKey) ||
                (key == ResourceDef.BtnTVKeyHome && DisUseKey.IsDisusedBtnTVKeyHome) ||
                (key == ResourceDef.BtnRecord && DisUseKey.IsDisusedBtnRecord) ||
                (key == ResourceDef.BtnTimeShift && DisUseKey.IsDisusedBtnTimeShift) ||
                (key == ResourceDef.BtnStop && DisUseKey.IsDisusedBtnStop) ||
                (key == ResourceDef.BtnSchedultManger && DisUseKey.IsDisusedBtnScheculeManger) ||
                (key == ResourceDef.BtnPlayBack && DisUseKey.IsDisusedBtnPlayBack);

            if (disused)
            {
                CommLogger.Debug(key + " Disused!!");
                return true;
            }

            return false;
        }

        // 녹화 타입 키가 비활성화되어 있는지 확인
        // dont show mbr key not support on mbr layout 
        public static bool CheckMbrKeysDisused(string key, bool isDownLoadAble = false)
        {
            // CEC Device can't get CEC Msg by Record Key Press
            // Use only five Keys
            if (ViewTypes.realPadType == ResourceDef.LayoutMBROPTXbox
                && (CheckApi.isSupportEuropeanModel || TVProductCheck.HasSeparatedColorKey()))
            {
                // An Xbox option layout on a European model or a product with separated color keys
                // keeps every key, returning before any MBR lookup.
                CommLogger.Error("MBR_OPT_XBOX has only five keys , do not check disuse");
                return false;
            }
            // MBR mode
            if (Tizen.TV.System.Mbr.Mbr.IsSupported() && !isDownLoadAble && ViewTypes.realPadType != null &&
                (ViewTypes.realPadType.Contains(ResourceDef.LayoutMBROPTDefault) ||
                    ViewTypes.realPadType.Contains(ResourceDef.LayoutC5248) ||
                    ViewTypes.realPadType.Contains(ResourceDef.LayoutC3478) ||
                    ViewTypes.realPadType == ResourceDef.LayoutS0775 ||
                    ViewTypes.realPadType == ResourceDef.LayoutC0858 ||
                    ViewTypes.realPadType == ResourceDef.LayoutS1377 ||
                    ViewTypes.realPadType == ResourceDef.LayoutC2378 ||
                    ViewTypes.realPadType == ResourceDef.LayoutDirecTVContent ||
                    ViewTypes.realPadType == ResourceDef.LayoutDirecTVUI ||
                    ViewTypes.realPadType == ResourceDef.LayoutS3377EPG ||
                    ViewTypes.realPadType == ResourceDef.LayoutS0775 ||
                    ViewTypes.realPadType == ResourceDef.LayoutC0858 ||
                    ViewTypes.realPadType == ResourceDef.LayoutMBROPTXbox ||
                    ViewTypes.realPadType == ResourceDef.LayoutMBROptBDDefault ||
                    ViewTypes.realPadType == ResourceDef.LayoutMBROptHTSDefault ||
                    ViewTypes.realPadType == ResourceDef.LayoutATT ||
                    ViewTypes.realPadType == ResourceDef.LayoutDish ||
                    ViewTypes.realPadType == ResourceDef.LayoutVerizon ||
                    ViewTypes.realPadType == ResourceDef.LayoutOllehTV_C5248 ||
                    ViewTypes.realPadType == ResourceDef.LayoutOllehTV_C3478 ||
                    ViewTypes.realPadType == ResourceDef.LayoutMbrOptOthers))
            {
                if (key == ResourceDef.BtnInfo || key == ResourceDef.BtnStbRecordings
                    || key == ResourceDef.BtnRecordings || key == ResourceDef.BtnRecord
                    || key == ResourceDef.BtnLast || key == ResourceDef.BtnPrevCh
                    || key == ResourceDef.BtnRecall)
                {
                    // A key code of -1 means the key has no MBR mapping, so it is kept; a mapped
                    // key is hidden when the connected device does not report support for that
                    // code.
                    int mbrKeyCode = KeyMap.Instance.GetMbrKeyCode(key);
                    if (mbrKeyCode == -1)
                    {
                        return false;
                    }

                    if (!MbrCheck.CheckMBRKeySupport(mbrKeyCode))
                    {
                        CommLogger.Error("MBR Key " + key + " Disused!!");
                        return true;
                    }
                }
            }
            else if (isDownLoadAble)
            {
                // For downloadable layouts every key goes through the same lookup, whatever the
                // layout name and whether or not MBR is supported.
                CommLogger.Error("--------------------------------------------");
                int mbrKeyCode = KeyMap.Instance.GetMbrKeyCode(key);
                if (mbrKeyCode == -1)
                {
                    return false;
                }

                if (!MbrCheck.CheckMBRKeySupport(mbrKeyCode))
                {
                    CommLogger.Error("MBR Key " + key + " Disused!!");
                    return true;
                }
            }

            return false;
        }

        public static SCColorType GetSCColor()
        {
            // Always reports the black color type; no product setting is consulted.
            return SCColorType.EColor_Black;
        }

        public static void GetSettingsMode()
        {
            // Only refreshes the cached property; callers read IsLandScapeMode afterwards.
            IsLandScapeMode = EnviromentCheck.IsLandScapeMode();
        }

        // update ISLandscapeMode when  configuration_changed when exec a numberpad on Setting UI, cos change to portait mode
        // we should update it to let setting UI with Color parameter
        public static bool GetLandScapeMode()
        {
            // Re-reads the orientation on every call and also updates the shared property, so
            // later readers of IsLandScapeMode see the new value.
            IsLandScapeMode = EnviromentCheck.IsLandScapeMode();
            CommLogger.Error($"=======> {IsLandScapeMode}");
            return IsLandScapeMode;
        }

        private static bool CheckDoneKey(string key)
        {
            // Done is hidden only in the channel view, which DecideKeyLayout sets for the TTX
            // number pad outside TV mode.
            if (key == ResourceDef.BtnDone && ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL)
            {
                return true;
            }

            return false;
        }

        private static bool CheckDefaultColorKey(string key)
        {
            // === EU use only RED,BLUE,YELLOW,GREEN ======== 
            if (CheckApi.isSupportDefaultColorMode || TVProductCheck.HasSeparatedColorKey())
            {
                // In default color mode, or with separated color keys, any key whose name contains
                // RED, BLUE, YELLOW or GREEN is hidden, except the four basic BtnCColor keys. The
                // match is case-sensitive, so a name containing "Red" stays visible.
                return key != ResourceDef.BtnCColorBlue && key != ResourceDef.BtnCColorGreen && key != ResourceDef.BtnCColorRed && key != ResourceDef.BtnCColorYellow
                     && (key.Contains("RED") || key.Contains("BLUE") || key.Contains("YELLOW") || key.Contains("GREEN"));
            }

            return false;
        }

        private static void IsDisusedKeys()
        {
            // Nine flags are cleared first, so values from an earlier launch do not carry over.
            // The record, timeshift, stop, TV-key home, CI menu and signal info flags are not
            // reset here.
            DisUseKey.IsDisuseVolumeKey = false;
            DisUseKey.IsDisuseToggleKey = false;
            DisUseKey.IsDisuseSecureKey = false;
            DisUseKey.IsDisuseDoneKey = false;
            DisUseKey.IsDisusedRecondingsKey = false;
            DisUseKey.IsDisusedBtnDTVPlayKey = false;
            DisUseKey.IsDisusedBtnCHListKey = false;
            DisUseKey.IsDisusedBtnScheculeManger = false;
            DisUseKey.IsDisusedBtnPlayBack = false;

            CommLogger.Debug($"m_bSupportToggleKey: {isSupportTogle123Key} , m_bSupportEuropeanModel: {CheckApi.isSupportEuropeanModel}");

            // When the toggle key is supported, it is hidden only in the option view of a European
            // model; when it is not supported, it is hidden outright. The test switch below can
            // still force it hidden.
            if (isSupportTogle123Key)
            {
                if (CheckApi.isSupportEuropeanModel && ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION)
                {
                    DisUseKey.IsDisuseToggleKey = true;
                }
            }
            else
            {
                DisUseKey.IsDisuseToggleKey = true;
            }

            // The schedule manager button is hidden on B2B products and in retail mode.
            if (TVProductCheck.IsB2BSupport() || EnviromentCheck.IsRetailMode())
            {
                DisUseKey.IsDisusedBtnScheculeManger = true;
            }

            if (!isSupportVolumeKey)
            {
                DisUseKey.IsDisuseVolumeKey = true;
            }

            if (!isSupportSecret)
            {
                DisUseKey.IsDisuseSecureKey = true;
            }

            if (ResourceDef.TestUnusedToggleColorKey)
            {
                DisUseKey.IsDisuseToggleKey = true;
            }

            if (!CheckApi.IsSupportPvrRedordings())
            {
                DisUseKey.IsDisusedRecondingsKey = true;
            }

            // The DTV play button is kept only when EnviromentCheck reports Brazil.
            if (!EnviromentCheck.IsBrazil())
            {
                DisUseKey.IsDisusedBtnDTVPlayKey = true;
            }

            if (TvSourceMgr.CurrentTVMode == TvSourceMgr.TvMode.Others)
            {
                DisUseKey.IsDisusedBtnCHListKey = true;
            }

            // The playback button is hidden on non-AOT models. On AOT models it uses the same
            // source precedence rule as CheckType's "playback" case, with the multiview playback
            // check applied last.
            if (!TVProductCheck.IsAOTModel())
            {
                DisUseKey.IsDisusedBtnPlayBack = true;
            }
            else
            {
                if (false == CheckApi.isAppRunning && false == MbrCheck.IsMbrMode() && true != MbrCheck.IsCecHasActiveSource()
                    || true == MbrCheck.IsMbrOttDevice())
                {
                    DisUseKey.IsDisusedBtnPlayBack = true;
                }
                else
                {
                    if (!MutiView.CheckMutiViewPlayBack())
                    {
                        DisUseKey.IsDisusedBtnPlayBack = true;
                    }
                }
            }
        }

        public static void CheckDisuseZiggoKey()
        {
            CommLogger.Error($"Check Disused ZiggoKey {TVProductCheck.IsZiggoDTV}");

            // Non-option views return at once, leaving both Ziggo flags as they were.
            if (ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_OPTION)
            {
                CommLogger.Error($"Not option view. dont need to check Ziggo key: {ViewTypes.viewType}.");
                return;
            }
            DisUseKey.IsDisuseCIMenuKey = false;
            DisUseKey.IsDisuseSignalInfoKey = false;

            // Blocks until the Ziggo detection thread finishes, if one exists, so IsZiggoDTV is
            // final before it is read; a null thread skips the wait.
            WorkThread.ziggoCheckThread?.Join();

            CommLogger.Error($"Check Disused ZiggoKey {TVProductCheck.IsZiggoDTV}");

            // Both keys stay visible only when the country ID equals 14 and the product reports
            // Ziggo DTV; any other combination hides both.
            if (!(EnviromentCheck.GetCountryId() == 14 && TVProductCheck.IsZiggoDTV))
            {
                CommLogger.Error("Disused Ziggo keys!!");
                DisUseKey.IsDisuseCIMenuKey = true;
                DisUseKey.IsDisuseSignalInfoKey = true;
            }

            CommLogger.Error("Check Disused ZiggoKey END");
        }
    }
}
