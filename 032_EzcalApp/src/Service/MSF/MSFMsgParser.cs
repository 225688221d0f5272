/*
 * Receives SmartView messages from the mobile app, turns each JSON payload into a MobileMsfMessage
 * and dispatches its command string to a handler inherited from MSFCmdControl. ParseMessage checks
 * the message and hands ProcessMsg to Send with this parser as the event object, so command
 * handling runs through Send and not inside the receive call. ProcessMsg sets the invariant
 * culture, then picks one handler from the param string and passes it the dynamic value. Bad
 * payloads, validation failures and handler exceptions are answered with an "ERROR" reply through
 * the MSFCmdSender singleton, and unknown commands get a "NotSupportedCmd_" reply.
 */
using System;
using Newtonsoft.Json;
using EzcalApp.Models;
using Tizen.TV.Service.CoBA.Common;

using static EzcalApp.Service.MSF.MSFCmdSender;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace EzcalApp.Service.MSF
{
    /// <summary>
    /// All command handlers called from the switch below come from MSFCmdControl, so this class
    /// only decodes and routes messages.
    /// </summary>
    internal class MSFMsgParser : MSFCmdControl
    {
        /// <summary>
        /// Only logs that the parser was built; it keeps no state of its own.
        /// </summary>
        public MSFMsgParser()
        {
            FSLogger.Error("MSFMsgParser created");
        }
        /// <summary>
        /// A message passes only when the wrapper, its mobileMsg and its param are all non-null;
        /// value may still be null, because commands with no argument never read it.
        /// </summary>
        private bool IsVaildMobileMessage(MobileMsfMessage msg)
        {
            if (msg == null || msg.mobileMsg == null || msg.mobileMsg.param == null)
                return false;
            return true;
        }

        /// <summary>
        /// Entry point for one incoming SmartView message; it returns without a reply when msg
        /// itself is null, unlike the other failures, which send "ERROR".
        /// </summary>
        public void ParseMessage(SmartView.Message msg)
        {
            if (msg == null)
            {
                FSLogger.Error("msg is null");
                return;
            }
            try
            {
                // Data is turned to a string and parsed as JSON; if Data is null, ToString throws
                // inside the try, so the catch sends the "ERROR" reply instead of the exception
                // escaping.
                MobileMsfMessage receivedMsg = JsonConvert.DeserializeObject<MobileMsfMessage>(msg.Data.ToString());
                // IsVaild is the model's own check and is applied before queueing;
                // IsVaildMobileMessage is checked again later in ProcessMsg.
                if (receivedMsg == null || receivedMsg.IsVaild() == false)
                {
                    FSLogger.Error("Message is wrong : " + msg.Data?.ToString());
                    // The mobile side is told about the rejected message with the same "ERROR"
                    // text as a parse exception, so it cannot tell the two cases apart.
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                    return;
                }
                // receivedMsg is captured by the lambda, so ProcessMsg works on this parsed
                // instance whenever Send runs it; exceptions thrown later inside ProcessMsg are
                // not caught by this try.
                Send(o => { ProcessMsg(receivedMsg); }, new FSEventManager.Object(this));
            }
            catch (Exception e)
            {
                // Covers JSON that fails to deserialize, for example a payload that is not valid
                // JSON or whose shape does not match MobileMsfMessage.
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                FSLogger.Exception(new Exception($"Message is invalied : {msg.Data} err: {e}"));
            }
        }

        /// <summary>
        /// Runs through Send; it sets the culture, reads param and value, and calls exactly one
        /// handler or sends one fallback reply.
        /// </summary>
        private void ProcessMsg(MobileMsfMessage msg)
        {
            // Guards the fields that the switch reads directly, so a missing param ends here with
            // only a log entry and no reply to mobile.
            if (!IsVaildMobileMessage(msg))
            {
                FSLogger.Error("msg is not vaild. skip processMsg");
                return;
            }
            // To make invariant in All app language
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Setting both the current culture and the default thread culture means number text is
            // formatted and parsed the same way in every app language; for example, under a
            // culture that uses a comma as decimal separator, 0.3127 would otherwise be written as
            // "0,3127".
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // The same culture settings are applied again inside a Send delegate, so code that
            // runs through Send also uses the invariant culture and not only the thread running
            // ProcessMsg.
            Send(o =>
            {
                System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }, new FSEventManager.Object(this));
            // Both command and value are read before the try so that the catch can include them in
            // its log line.
            string command = msg.mobileMsg.param;
            // Because value is dynamic, the handler to call and how its argument is converted are
            // decided at run time; an argument of the wrong type throws a binder exception, which
            // the catch below answers with "ERROR".
            dynamic value = msg.mobileMsg.value;
            try
            {
                // Every received command is logged with its raw value before dispatch, so the log
                // shows what the mobile side sent even if the handler then fails.
                FSLogger.Error($"[MSG RECEIVED] CMD: {command}, VALUE: {value}");
                // Matching is exact and case-sensitive against the strings as written, and keys
                // mix lowercase and camelCase, so a command sent with any other casing falls
                // through to the default reply.
                switch (command)
                {
                    //Picture Data
                    case "setpicturemode":
                        SetPictureModeForMobileApp(value);
                        break;

                    case "getpicturemode":
                        GetPictureModeForMobileApp();
                        break;

                    case "getsysteminfo":
                        GetSystemInfo();
                        break;
                    
                    case "setbacklight":
                        SetBacklight(value);
                        break;
                    case "getbacklight":
                        GetBacklight();
                        break;

                    case "set2pwb":
                        Set2pWb(value);
                        break;
                    case "get2pwb":
                        Get2pWb();
                        break;

                    case "set20pwb":
                        Set20pWb(value);
                        break;
                    case "get20pwb":
                        Get20pWb();
                        break;

                    case "cameracal":
                        CameraCal(value);
                        break;

                    case "settargetinit":
                        SetTargetInit(value);
                        break;
                    case "setmatrix":
                        SetMatrix(value);
                        break;
                    case "getmatrix":
                        GetMatrix();
                        break;
                    case "convertrgbtoxy":
                        // The same converter serves "convertrgbtoxy" with false and
                        // "createosdmatrix" with true, and the flag is the only difference between
                        // the two commands.
                        ConvertRgbToXy(value, false);
                        break;
                    case "set2pwbmatrix":
                        Set2pWbMatrix(value);
                        break;
                    case "set20pwbmatrix":
                        Set20pWbMatrix(value);
                        break;
                    case "createosdmatrix":
                        ConvertRgbToXy(value, true);
                        break;
                    case "checktargetinfo":
                        // The raw value is first wrapped in a CheckTargetConfig; an exception from
                        // that constructor is handled by the catch like any handler failure.
                        CheckTarget(new CheckTargetConfig(value));
                        break;

                    case "setcolortone":
                        SetColorTone(value);
                        break;
                    case "setrgbgain":
                        SetRgbGain(value);
                        break;
                        
                    // Sensor Control
                    case "setCalibrationStatus":
                        SetCalibrationStatus(value);
                        break;
                    case "getCalibrationStatus":
                        GetCalibrationStatus(value);
                        break;
                    case "setSensorControlMode":
                        SetSensorControlMode(value);
                        break;
                    case "getSensorControlMode":
                        GetSensorControlMode(value);
                        break;
                    case "setGammaType":
                        SetGammaType(value);
                        break;
                    case "getGammaType":
                        GetGammaType(value);
                        break;
                    case "setLocalDimmingMode":
                        SetLocalDimmingStatus(value);
                        break;
                    case "getLocalDimmingMode":
                        GetLocalDimmingStatus(value);
                        break;
                    case "setcolorspacematrix":
                        SetColorSpaceMatrix(value);
                        break;
                    case "setcolorspace":
                        SetColorSpace(value);
                        break;
                    case "getcolorspace":
                        GetColorSpace(value);
                        break;
                    case "storePictureInfo":
                        StorePictureInfo();
                        break;
                    case "recoverPictureInfo":
                        RecoverPictureInfo();
                        break;
                    case "removePictureInfo":
                        RemovePictureInfo();
                        break;
                    case "setLuminanceBacklight":
                        // The command key and the handler name differ here, so searching by
                        // command string finds ShowPatternWithBacklight.
                        ShowPatternWithBacklight(value);
                        break;
                    case "getLuminanceFromRGB":
                        GetLuminanceFromRGB(value);
                        break;
                    case "startFindLuminance":
                        StartFindBestLuminance(value);
                        break;
                    case "checkBestLuminance":
                        CheckBestLuminance(value);
                        break;
                    case "getFmsInfo":
                        GetFmsInfo();
                        break;
                    case "readFmsData":
                        ReadFmsData(value);
                        break;
                    case "showGuideView":
                        ShowGuideView(value);
                        break;
                    case "hideGuideView":
                        HideGuideView();
                        break;
                    case "getBasicInfo":
                        GetBasicInfo();
                        break;
                    case "getColorSensorInfo":
                        GetColorSensorInfo();
                        break;
                    case "adjustResult":
                        AdjustResult(value);
                        break;
                    case "finishCalibration":
                        FinishCalibration(value);
                        break;
                    case "showCompleteMovie":
                        ShowCompleteMovie(value);
                        break;
                    case "setCalibrationMode":
                        SetCalibrationMode(value);
                        break;
                    case "hideAll":
                        HideAll();
                        break;
                    case "showVideoPattern":
                        // The video and MGA pattern handlers also receive the command string
                        // itself, alongside or instead of the value.
                        ShowVideoPattern(command, value);
                        break;
                    case "hideVideoPattern":
                        HideVideoPattern();
                        break;
                    case "showMGAPattern":
                        ShowMGAPattern(command, value);
                        break;
                    case "hideMGAPattern":
                        HideMgaPattern(command);
                        break;
                    case "prepareMakeMatrix":
                        PrepareMakeMatrix();
                        break;
                    case "setMgaTargetInfo":
                        SetMgaTargetInfo(value);
                        break;
                    case "takePictureRet":
                        OnReceiveTakePicture(value);
                        break;
                    case "prepareMeasureCustomData":
                        PrepareMeasureCustomData();
                        break;
                    case "measureCustomData":
                        MeasureCustomData();
                        break;
                    case "prepareAdjustCustomData":
                        PrepareAdjustCustomData(value);
                        break;
                    case "adjustCustomData":
                        AdjustCustomData(value);
                        break;
                    case "setMedicalData":
                        SetMedicalData(value);
                        break;
                    // The command keys "setPictureClairy" and "getPictureClairy" must be sent with
                    // exactly this spelling to reach the clarity handlers.
                    case "setPictureClairy":
                        SetPictureClarity(value);
                        break;
                    case "getPictureClairy":
                        GetPictureClarity();
                        break;
                    case "setColorTemperature":
                        SetColorTemperature(value);
                        break;
                    case "getColorTemperature":
                        GetColorTemperature();
                        break;
                    case "setColorSpaceMode":
                        SetColorSpaceMode(value);
                        break;
                    case "setUserSetting":
                        SetUserSetting(value);
                        break;
                    // Both keys share one handler, and the command string is passed along so
                    // StopCalibration can tell which one arrived.
                    case "endCalibration":
                    case "stopCalibration":
                        StopCalibration(command);
                        break;
                    case "getFmsLuminanceInfo":
                        GetFmsLuminanceInfo();
                        break;
                    case "setDicomMode":
                        SetDicomMode(value);
                        break;
                    case "showMeasureCompleteView":
                        ShowMeasureCompleteView();
                        break;
                    case "setServerJson":
                        SetServerJson(value);
                        break;
                    case "getAppVersion":
                        GetAppVersion();
                        break;
                    case "getTargetXYY":
                        GetTargetXYY(value);
                        break;

                    case "setTDDG":
                        SetTDDG(value);
                        break;

                    case "showScalerPattern":
                        ShowScalerPattern(value);
                        break;
                    case "hideScalerPattern":
                        HideScalerPattern();
                        break;

                    case "getWbInitGraphInfo":
                        GetWBInitGraphInfo(value);
                        break;
                    case "getGammaGain":
                        GetGammaGain();
                        break;
                    case "setGammaGain":
                        SetGammaGain(value);
                        break;
                    case "set32pwb":
                        Set32pWb(value);
                        break;
                    case "set32pwbmatrix":
                        Set32pWbMatrix(value);
                        break;

                    case "setTargetPictureMode":
                        SetTargetPictureMode(value);
                        break;
                    case "setContrast":
                        SetContrast(value);
                        break;
                    case "setSharpness":
                        SetSharpness(value);
                        break;
                    case "setSlowShutterSpeed":
                        SetSlowShutterSpeed(value);
                        break;

                    default:
                        // An unknown command gets a reply built from its name, for example "foo"
                        // becomes "NotSupportedCmd_foo", so the mobile side can see which command
                        // was not matched.
                        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "NotSupportedCmd_" + command));
                        break;
                }
            }
            catch
            {
                // The bare catch covers any exception thrown synchronously by a handler or by
                // dynamic binding; the mobile side gets "ERROR" and the log records the command
                // and value that failed.
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                FSLogger.Exception(new Exception($"Fail to Parse MobileMsfMessage msg. cmd: {command} value: {value}"));
            }
        }
    }
}
