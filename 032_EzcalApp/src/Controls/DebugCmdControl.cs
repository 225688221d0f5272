/*
 * Routes debug commands, each a command name plus a string argument, to the picture-quality, MSF
 * command, view, TV service, power, key and debug-mode controllers. ParseDebugCmd is the single
 * entry point. It logs the pair, matches the name against a fixed set of cases, and turns the
 * argument into numbers, flags or keywords. Arguments may be slash- or underscore-separated
 * numbers, "true"/"false" or mode names. It then calls one or more setters or getters. The two
 * controllers used most are held as fields built in the constructor, and the others are fetched
 * through Singleton<T>.GetInstance() each time a command needs them.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using EzcalApp.Helpers;
using EzcalApp.Service.TVServcie;
using EzcalApp.Models;
using ExternalLib = EzcalApp.ExternalLib;
using EzcalApp.Managers;
using AVOC = EzcalApp.ExternalLib.AVOC;


namespace EzcalApp.Controls
{
    /// <summary>
    /// Reached through its Singleton base, the class keeps no state between commands beyond its two
    /// controllers, so each command string is handled on its own.
    /// </summary>
    class DebugCmdControl : Singleton<DebugCmdControl>
    {
        /// <summary>
        /// Picture-quality controller that receives most set/get commands (backlight, gamma, modes,
        /// white balance, color space); created once in the constructor and reused for every
        /// command.
        /// </summary>
        private readonly PictureQulityControl picQulityCtrl;
        /// <summary>
        /// MSF command controller used for pattern, guide, matrix and gamma-gain commands; like the
        /// field above it is created per instance rather than taken from a singleton.
        /// </summary>
        private readonly Service.MSF.MSFCmdControl msfCtrl;

        public DebugCmdControl()
        {
            picQulityCtrl = new PictureQulityControl();
            msfCtrl = new Service.MSF.MSFCmdControl();
        }

        /// <summary>
        /// debug cmd comtrol
        /// </summary>
        public void ParseDebugCmd(string cmd, string value)
        {
            // Every call, including an unknown command, is logged at error level before dispatch;
            // for a name that matches no case this log is the only effect.
            FSLogger.Error($"cmd: {cmd}, value: {value}");

            
            // Names are matched exactly and case-sensitively, and the mixed styles
            // ("getbacklight", "setGameMode", "Get32pWb") must be sent as written; there is no
            // default case.
            switch (cmd)
            {
                case "hideAll":
                    msfCtrl.HideAll();
                    break;
                case "prepareMakeMatrix":
                    msfCtrl.PrepareMakeMatrix();
                    break;
                case "showCompleteMovie":
                    Singleton<ViewControl>.GetInstance().ShowCompleteMovie(value);
                    break;
                case "getBasicInfo":
                    msfCtrl.GetBasicInfo();
                    break;
                case "getColorSensorInfo":
                    msfCtrl.GetColorSensorInfo();
                    break;
                case "storePictureInfo":
                    picQulityCtrl.StorePictureInfo();
                    break;
                // Restores the stored picture settings and then deletes the stored copy, so a
                // second recover has nothing saved unless storePictureInfo runs again;
                // removePictureInfo below discards without restoring.
                case "recoverPictureInfo":
                    picQulityCtrl.RecoverPictureInfo(false, true);
                    picQulityCtrl.RemovePictureInfo();
                    break;
                case "removePictureInfo":
                    picQulityCtrl.RemovePictureInfo();
                    break;

                case "adjustResult":
                    msfCtrl.AdjustResult(value);
                    break;
                case "setbacklight":
                    // value must be an integer string; the new backlight is applied with the save
                    // type given here.
                    picQulityCtrl.SetBacklight(value.ToInt32(), ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                    break;
                case "getbacklight":
                    picQulityCtrl.GetBacklight();
                    break;
                case "getGammaType":
                    picQulityCtrl.GetGammaType();
                    break;
                case "setGammaType":
                    picQulityCtrl.SetGammaType(value);
                    break;
                case "showMGAPattern":
                    // ex: showMGAPattern('red')
                    // ["red", "green", "blue", "white", "black"]
                    msfCtrl.ShowMGAPattern(null, value, true);
                    break;
                case "showScalerPattern":
                    // ex: showScalerPattern('lf')/ showScalerPattern('rt')
                    msfCtrl.ShowScalerPattern(value);
                    break;
                case "hideScalerPattern":
                    msfCtrl.HideScalerPattern();
                    break;
                case "turnOffQrGuideApp":
                    Singleton<TVServiceControl>.GetInstance().TurnOffQrGuideApp();
                    break;
                case "setMute":
                    // "0" hides the mute layout, "1" shows it red, "2" yellow; any other text,
                    // including an empty string, shows it black.
                    if (value == "0")
                    {
                        Singleton<ViewControl>.GetInstance().HideMuteLayout();
                    }
                    else if (value == "1")
                    {
                        Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Red);
                    }
                    else if (value == "2")
                    {
                        Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Yellow);
                    }
                    else
                    {
                        Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
                    }
                    break;
                case "mgapattern":
                    // ex: mgapattern('8_30')->'color_ire'
                    // mgapattern('0_0') -> off
                    try
                    {
                        // Value "8_30" splits into color 8 and ire 30; "0_0" hides the pattern
                        // instead. A value without "_" throws on index 1, and the catch below logs
                        // it, so nothing changes.
                        int color = value.Split("_")[0].ToInt32();
                        int ire = value.Split("_")[1].ToInt32();

                        FSLogger.Error($"color: {color}, ire: {ire}");

                        if (color == 0 && ire == 0)
                        {
                            picQulityCtrl.HideMGAPattern();
                        }
                        else
                        {
                            picQulityCtrl.SetMGAPattern(color, ire);
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error($"err: {ex}");
                    }
                    break;
                case "showMeasureComplete":
                    // Only the exact text "true" shows the layout; any other value hides it,
                    // unlike sourceMonitor and setGrabKey, which ignore values other than "true"
                    // and "false".
                    if (value == "true")
                    {
                        Singleton<ViewControl>.GetInstance().ShowMeasureCompleteLayout();
                    }
                    else
                    {
                        Singleton<ViewControl>.GetInstance().HideMeasureCompleteLayout();
                    }
                    break;
                case "showguide":
                    // "true" shows the guide view with a null argument; every other value hides
                    // it.
                    if (value == "true")
                    {
                        msfCtrl.ShowGuideView(null);
                    }
                    else
                    {
                        msfCtrl.HideGuideView();
                    }
                    break;
                
                case "showvideo":
                    if (value == "false")
                    {
                        Singleton<ViewControl>.GetInstance().HideMovieLayout();
                    }
                    else
                    {
                        // value has the form "key" or "key/ratio": the part before the first '/'
                        // is looked up as a resource, e.g. "intro/0.5" plays the resource found
                        // for "intro" at ratio 0.5.
                        string mtPath = Singleton<ResourceCtrl>.GetInstance().GetResource(value.Split('/')[0]);

                        double movieRatio;

                        // Without a '/' the ratio defaults to 1.
                        if (value.Split('/').Length > 1)
                            movieRatio = value.Split('/')[1].ToDouble();
                        else
                           movieRatio = 1;

                        Singleton<ViewControl>.GetInstance().ShowMovieLayout(mtPath, movieRatio, false);
                    }
                    break;
                case "exit":
                    Singleton<PowerManager>.GetInstance().ExitApp();
                    break;
                case "pause":
                    Singleton<PowerManager>.GetInstance().PauseApp();
                    break;
                case "getCurrentSource":
                    Singleton<TVServiceControl>.GetInstance().GetCurrentSource();
                    break;
                case "setSource":
                    var temp = value.ToInt16();
                    // The number is cast to the Source enum by its underlying value, so any
                    // numeric string that parses is passed on, whether or not it names a defined
                    // source.
                    Singleton<TVServiceControl>.GetInstance().SerSource((Tizen.TV.Broadcast.TVService.Types.Source)value.ToInt16());
                    break;
                case "sourceMonitor":
                    // Only "true" or "false" act; other values leave the monitor as it is.
                    if (value == "true")
                    {
                        Singleton<TVServiceControl>.GetInstance().StartSourceMonitor();
                    }
                    else if (value == "false")
                    {
                        Singleton<TVServiceControl>.GetInstance().StopSourceMonitor();
                    }
                    break;
                case "setGrabKey":
                    if (value == "true")
                    {
                        Singleton<KeyControl>.GetInstance().GrabKey();
                    }
                    else if (value == "false")
                    {
                        Singleton<KeyControl>.GetInstance().UnGrabKey();
                    }
                    break;
                case "pictureReset":
                    picQulityCtrl.PictureReset();
                    break;
                case "getPictureEnhancer":
                    // Here the enhancer value is returned and written to the log rather than left
                    // to the called method.
                    FSLogger.Error("getPictureEnhancer: " + picQulityCtrl.GetPictureEnhancer());
                    break;
                case "setPictureEnhancer":
                    // Convert.ToInt16 turns a null value into 0 and throws FormatException on
                    // non-numeric text.
                    picQulityCtrl.SetPictureEnhancer(Convert.ToInt16(value));
                    break;
                case "getpicturemode":
                    FSLogger.Error("curPicturemode: " + picQulityCtrl.GetPictureMode());
                    break;
                case "setpicturemode":
                    // Starts at PICTURE_MODE_NONE so unrecognized names, e.g. "Movie" or
                    // "natural", select nothing and no mode is set.
                    var pm = PM_MODE_TYPE.PICTURE_MODE_NONE;

                    switch (value)
                    {
                        case "dynamic":
                            pm = PM_MODE_TYPE.DYNAMIC;
                            break;
                        case "standard":
                            pm = PM_MODE_TYPE.STANDARD;
                            break;
                        case "movie":
                            pm = PM_MODE_TYPE.MOVIE;
                            break;
                        case "filmmaker":
                            pm = PM_MODE_TYPE.FILMMAKER;
                            break;
                    }

                    // The cast converts PM_MODE_TYPE to the avoc picture-mode enum by numeric
                    // value, so the two enums must keep matching numbers for these four modes.
                    if (pm != PM_MODE_TYPE.PICTURE_MODE_NONE) picQulityCtrl.SetPictureMode((LibavocEnum.AvocPictureModee)pm);
                    break;
                case "setwb2p":
                    // value holds "r/g/b" gains, e.g. "512/500/498"; all three offsets take the
                    // same rgbGainDefault from the basic info rather than anything in the command.
                    var wb = new AVOC.avoc_tpt_wb_s
                    {
                        gain_r = value.Split("/")[0].ToInt32(),
                        gain_g = value.Split("/")[1].ToInt32(),
                        gain_b = value.Split("/")[2].ToInt32(),

                        offset_r = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault,
                        offset_g = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault,
                        offset_b = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault
                    };
                    picQulityCtrl.SetWhiteBalance(wb);
                    break;
                case "setLFDSpecialMode":
                    {
                        // Special mode turns game mode off, Dicom on and director mode off;
                        // clearLFDSpecialMode below differs only by setting Dicom to 0.
                        picQulityCtrl.SetGameMode(LibavocEnum.AvocGameModee.AVOCEX_GAME_OFF);
                        picQulityCtrl.SetDicomMode(1);
                        picQulityCtrl.SetDirectorMode(0);
                        break;
                    }

                case "clearLFDSpecialMode":
                    {
                        picQulityCtrl.SetGameMode(LibavocEnum.AvocGameModee.AVOCEX_GAME_OFF);
                        picQulityCtrl.SetDicomMode(0);
                        picQulityCtrl.SetDirectorMode(0);
                        break;
                    }
                case "getLFDSpecialMode":
                    {
                        // Only calls the three getters; their results are not logged here.
                        picQulityCtrl.GetGameMode();
                        picQulityCtrl.GetDicomMode();
                        picQulityCtrl.GetDirectorMode();
                        break;
                    }
                case "setGameMode":
                        // value is the numeric value of the game-mode enum, parsed as a 16-bit
                        // integer.
                        picQulityCtrl.SetGameMode((LibavocEnum.AvocGameModee)Convert.ToInt16(value));
                        break;
                case "getGameMode":
                        picQulityCtrl.GetGameMode();
                    break;
                case "getColorTemperature":
                    // Professional monitors use the expert-monitor variant; the check runs on
                    // every get and set, so both commands follow the current model.
                    if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                    {
                        picQulityCtrl.GetColorTemperatureForExpertMonitor();
                    }
                    else
                    {
                        picQulityCtrl.GetColorTemperature();
                    }
                    break;
                case "setColorTemperature":
                    if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                    {
                        // On this branch the number is cast to the expert-monitor
                        // color-temperature enum, on the other it is passed as a plain short, so
                        // the same number can select different settings depending on the model.
                        picQulityCtrl.SetColorTemperatureForExpertMonitor((AVOC.avoc_color_temperature_expert_monitor_e)Convert.ToInt16(value));
                    }
                    else
                    {
                        picQulityCtrl.SetColorTemperature(Convert.ToInt16(value));
                    }
                    
                    break;
                case "getColorTone":
                    picQulityCtrl.GetColorTone();
                    break;
                case "setColorTone":
                    // The argument is not read; tone is always set to green with the flag true.
                    picQulityCtrl.SetColorTone(LibavocEnum.AvocColorToneModee.AVOCEX_COLOR_TONE_GREEN, true);
                    break;
                case "getSeeColor":
                    picQulityCtrl.GetSeeColorMode();
                    break;
                case "setSeeColor":
                    picQulityCtrl.SetSeeColorMode(value == "true" ? true : false);
                    break;
                case "getAiIntelligent":
                    picQulityCtrl.GetAIIntelligentInfo();
                    break;
                case "setAiIntelligent":
                    if (value == "true")
                    {
                        // "true" enables the feature with fixed parameters (true followed by six
                        // 1s); any other value turns it off.
                        AIIntelligent info = new AIIntelligent(true, 1, 1, 1, 1, 1, 1);
                        picQulityCtrl.SetAIIntelligentInfo(info);
                    }
                    else
                    {
                        picQulityCtrl.TurnOffAiIntelligent();
                    }
                    break;
                case "getHdrToneMapping":
                    // Two separate queries are logged: whether tone mapping is enabled and whether
                    // it is active.
                    FSLogger.Error($"IsEnableHdrToneMapping: {picQulityCtrl.IsEnableHdrToneMapping()}, IsActiveHdrToneMapping: {picQulityCtrl.IsActiveHdrToneMapping()}");
                    break;
                case "setHdrToneMapping":
                    picQulityCtrl.ActiveHdrToneMapping(value == "true" ? true : false);
                    break;
                case "setCalibrationStatus":
                    // Compared case-insensitively: "on", "On" or "ON" send "ON", anything else
                    // sends "OFF".
                    picQulityCtrl.SetCalibrationStatus(value.ToLowerInvariant() == "on" ? "ON" : "OFF");
                    break;
                case "getCalibrationStatus":
                    picQulityCtrl.GetCalibrationStatus();
                    break;
                case "getLocalDimming":
                    picQulityCtrl.GetLocaldimming();
                    break;
                case "setLocalDimming":
                    picQulityCtrl.SetLocaldimming(value);
                    break;
                case "set32pWb":
                    {
                        try
                        {
                            // value is "ire/red/green/blue", e.g. "50/10/12/8". All four fields
                            // are parsed before any setter runs, so a malformed value throws here,
                            // is caught below and applies nothing.
                            int ire = value.Split("/")[0].ToInt16();
                            int red = value.Split("/")[1].ToInt16();
                            int green = value.Split("/")[2].ToInt16();
                            int blue = value.Split("/")[3].ToInt16();

                            // Enables 32-point white balance, selects the interval, then writes
                            // red, green and blue for that same interval in turn.
                            picQulityCtrl.Set32pWhiteBalanceOnOff(true);
                            picQulityCtrl.Set32pWhiteBalanceInterval(ire);
                            picQulityCtrl.Set32pWhiteBalanceByInterval(ire, AVOC.avoc_rgb_e.AVOC_RGB_RED, red);
                            picQulityCtrl.Set32pWhiteBalanceByInterval(ire, AVOC.avoc_rgb_e.AVOC_RGB_GREEN, green);
                            picQulityCtrl.Set32pWhiteBalanceByInterval(ire, AVOC.avoc_rgb_e.AVOC_RGB_BLUE, blue);
                        }
                        catch (Exception ex)
                        {
                            FSLogger.Error($"fail set32pWb. err: {ex.Message}");
                        }
                        break;
                    }
                case "Get32pWb":
                        // Reads only the red channel at the interval given in value.
                        picQulityCtrl.Get32pWhiteBalanceByInterval(value.ToInt16(), AVOC.avoc_rgb_e.AVOC_RGB_RED);
                        break;
                case "setGamma":
                        msfCtrl.SetGammaGain(value);
                    break;
                case "getGamma":
                        msfCtrl.GetGammaGain();
                    break;
                case "setColorSpace":
                    // value is "index/red/green/blue"; the first field is the color-space index
                    // passed separately below. The byte casts keep only the low 8 bits in the
                    // default unchecked context, so 300 becomes 44.
                    var cs = new AVOC.avoc_tpt_rgb_s
                    {
                        red = (byte)value.Split("/")[1].ToInt16(),
                        green = (byte)value.Split("/")[2].ToInt16(),
                        blue = (byte)value.Split("/")[3].ToInt16()
                    };
                    picQulityCtrl.SetColorSpaceCustom(value.Split("/")[0].ToInt16(), cs);
                    break;
                case "setCalibrationStatusByPictureMode":
                    // Always targets the MOVIE picture mode; value is forwarded unchanged as the
                    // status.
                    picQulityCtrl.SetCalibrationStatusByPictureMode((int)PM_MODE_TYPE.MOVIE, value);
                    break;
                case "testCopy":
                    // Fixed test call copying within the MOVIE mode with a hard-coded numeric
                    // argument; value is ignored, as it is in testDefaultCopy below.
                    picQulityCtrl.CopyPictureModeCurrentToCurrent((int)PM_MODE_TYPE.MOVIE, 327715);
                    break;
                case "testDefaultCopy":
                    picQulityCtrl.CopyPictureModeDefaultToCurrent(65552, (int)PM_MODE_TYPE.MOVIE);
                    break;
                case "setDebugMode":
                    // A case-insensitive "true" sets the flag, writes "DEBUG MODE" into the debug
                    // message and shows the layout; any other value clears the flag and hides it.
                    if (value.ToLowerInvariant() == "true")
                    {
                        Singleton<DebugModeControl>.GetInstance().IsDebugMode = true;
                        Singleton<ViewControl>.GetInstance().UpdateDebugMsg("DEBUG MODE");
                        Singleton<ViewControl>.GetInstance().ShowDebugLayout();
                    }
                    else
                    {
                        Singleton<DebugModeControl>.GetInstance().IsDebugMode = false;
                        Singleton<ViewControl>.GetInstance().HideDebugLayout();
                    }
                    break;
            }
        }


    }
}
