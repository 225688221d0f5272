/*
 * Turns the TV's current input source into the AVOC input value that the wide gaming get and set
 * calls need, and shows a notice when the wide gaming menu is disabled. GetAvocSourceType asks the
 * broadcast service for the current source under a time limit. It maps HDMI1 to HDMI4 directly and
 * maps the hotel LATT source through a configured HDMI port. ShowDisableInfomation reads the
 * WIDE_GAMING flag from the shared enable checker and shows the popup only when that flag reads as
 * disabled. Both methods are static and keep no state.
 */
using System;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    // Inside this namespace Source names the component namespace Tizen.Tv.App.CoBA.Components.Source.
    using Source = Tizen.TV.Broadcast.TVService.Types.Source;
    /// <summary>
    /// 와이더 게임뷰의 전체 함수.
    /// </summary>
    public sealed class WideGameViewCommon
    {
        /// <summary>
        /// 지원하는 입력 포트 타입과 AVOC에서 사용하는 타입과 동일한지 여부.
        /// </summary>
        public static bool GetAvocSourceType(out AvocInputSourcee currentSource)
        {
            bool result = true;

            // An out parameter must be assigned on every path, so HDMI1 is preset; it is also left
            // in place whenever the method returns false, so callers must check the result before
            // using currentSource.
            currentSource = AvocInputSourcee.AvocInputHDMI1;

            try
            {
                Source source = Source.Invalid;
                int config_result = 0;

                // The query runs through FSTimeoutCall with a 5000 ms limit, and a false ret is
                // treated as a failure in the same way as a non-success result code.
                bool ret = FSTimeoutCall.Run<object>(x =>
                {
                    // The source control is created for this one query and disposed as soon as it
                    // returns.
                    using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Invalid, 0))
                    {
                        config_result = sourceControl.GetCurrentSourceInfo(ref source);
                    }
                }, null, 5000);

                if (!ret || config_result != Result.Success)
                {
                    result = false;
                    FSLogger.Error($"Cannot get current source type from GetCurrentSourceInfo!!! ret: {ret} result: {config_result}");
                    return result;
                }

                // The broadcast Source value is cast directly to SourceType, so the switch depends
                // on the two enums sharing numeric values.
                SourceType sourceType = (SourceType)source;
                FSLogger.Info($"Source Type:{sourceType}");
                switch(sourceType)
                {
                    case SourceType.HDMI1:
                        currentSource = AvocInputSourcee.AvocInputHDMI1;
                        break;
                    case SourceType.HDMI2:
                        currentSource = AvocInputSourcee.AvocInputHDMI2;
                        break;
                    case SourceType.HDMI3:
                        currentSource = AvocInputSourcee.AvocInputHDMI3;
                        break;
                    case SourceType.HDMI4:
                        currentSource = AvocInputSourcee.AvocInputHDMI4;
                        break;
                    // For the hotel LATT source, the HDMI port comes from the
                    // SmartMonitorHdmiPortForUsbC config; for example, a value of 3 selects
                    // AvocInputHDMI3, while 0 or any value outside 1–4 makes the method return
                    // false.
                    case SourceType.LATTForHotel:
                        int smartMonitorHdmiPortForUsbC = 0;
                        HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.SmartMonitorHdmiPortForUsbC, out smartMonitorHdmiPortForUsbC);
                        switch (smartMonitorHdmiPortForUsbC)
                        {
                            case 1: // HDMI1 = 1,
                                currentSource = AvocInputSourcee.AvocInputHDMI1;
                                break;
                            case 2:// HDMI2 = 2,
                                currentSource = AvocInputSourcee.AvocInputHDMI2;
                                break;
                            case 3:// HDMI3 = 3,
                                currentSource = AvocInputSourcee.AvocInputHDMI3;
                                break;
                            case 4:// HDMI4 = 4,
                                currentSource = AvocInputSourcee.AvocInputHDMI4;
                                break;
                            default:
                                result = false;
                                FSLogger.Error($"Invalid smart_monitor_hdmi_port_for_usb_type_c");
                                break;
                        }
                        break;
                    // Any source other than HDMI1–4 and LATTForHotel is unsupported for wide
                    // gaming and makes the method return false.
                    default:
                        result = false;
                        FSLogger.Error($"Invalid Source Type:{sourceType}");
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as false rather than rethrown, so callers
                // take their own fallback path.
                result = false;
                FSLogger.Error("Could not get current source id. : " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// 사용 불가능 안내창을 위한 API.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool enable;
            // The popup is skipped both when the flag cannot be read and when the menu is enabled;
            // only a successfully read false shows it.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.WIDE_GAMING, out enable) || enable)
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            ShowMessageBox();
            // Returning true tells the caller that the disabled popup handled the selection, so
            // the caller should not go on to change the setting.
            return true;
        }

        /// <summary>
        /// 비활성화 시, 메세지 박스와 OK 버튼.
        /// </summary>
        private static void ShowMessageBox()
        {
            // The single OK button is given a null callback, so selecting it triggers no extra
            // action.
            List<Button> buttonlist = new List<Button>()
            {
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Ok), null),
            };

            string titleMsg = ResourceHotel.Text(ResourceHotel.TextType.UltraWideEnabled);
            // UltraWideDisabledInfo is a format string, and the title text fills its placeholder.
            string innerMsg = string.Format(ResourceHotel.Text(ResourceHotel.TextType.UltraWideDisabledInfo), titleMsg);
            MessageBox messageBox = new MessageBox(titleMsg, innerMsg, buttonlist, 0, DimType.Char);
            messageBox.Show();
        }
    }
}
