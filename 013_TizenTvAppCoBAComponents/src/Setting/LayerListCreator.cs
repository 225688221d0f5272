/*
 * Builds the ordered list of settings-layer class id strings that a setting menu shows, based on
 * device properties and config flags. Subclasses implement ComponentList by filling one new list.
 * They call AddPrefixComponent first, then region-specific helpers in their chosen order, then
 * AddPostfixComponent, and RemoveUnsupportedItems last. Each helper appends to the list it is
 * given, so call order sets on-screen order. The only instance state is the cached manufacturer
 * flag behind IsQuavilorTv.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;

using Config = Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class LayerListCreator
    {
        /// <summary>
        /// Each implementation builds and returns a fresh list, so callers can change the result
        /// without affecting other calls.
        /// </summary>
        public abstract List<string> ComponentList();

        /// <summary>
        /// Public so subclasses can add it directly and so RemoveUnsupportedItems can find it again
        /// by exact string match.
        /// </summary>
        public static readonly string NETWORK_CLASS_ID = "s/setting.layer.network";
        public static readonly string MULTIVIEW_CLASS_ID = "s/setting.layer.multiview";

        /// <summary>
        /// Opens every non-emulator list. On a LightHome device this gives focus, keystone,
        /// multiview, the optional guide item, then sound output. Otherwise multiview comes first.
        /// </summary>
        protected void AddPrefixComponent(List<string> componentList)
        {
            // Passing true puts the focus and keystone items ahead of multiview. The false variant
            // is called later by each subclass.
            AddLuxo(componentList, true);
            componentList.Add(MULTIVIEW_CLASS_ID);
            if(FSSystemProperty.IsSmartMonitor)
            {
                componentList.Add("s/setting.layer.tlogguide");
            }

            componentList.Add(CompSettingSoundOutput.CLASS_ID);
        }

        /// <summary>
        /// Closes every non-emulator list. Support and storedemo are added here, but
        /// RemoveUnsupportedItems strips them again in hospitality mode.
        /// </summary>
        protected void AddPostfixComponent(List<string> componentList)
        {
            AddSupport(componentList);
            componentList.Add("s/setting.layer.more");
            componentList.Add("s/setting.layer.storedemo");
        }

        protected void AddInputDevice(List<string> componentList)
        {
            if (!FSSystemProperty.IsTheWall)
            {
                componentList.Add("s/setting.layer.input_device");
            }
        }

        /// <summary>
        /// The two checks are independent, so a device may get either item, both, or neither.
        /// </summary>
        protected void AddPictureMode(List<string> componentList)
        {
            if (PictureModeCommon.FlagSupportPictureMode())
            {
                componentList.Add(CompSettingPictureMode.CLASS_ID);
            }
            if (ZoomToFillCommon.FlagSupportZoomToFill())
            {
                componentList.Add(CompZoomToFill.CLASS_ID);
            }
        }

        protected void AddPictureSetup(List<string> componentList)
        {
            if (PictureModeCommon.FlagSupportPictureMode())
            {
                componentList.Add(CompSettingPictureSetup.CLASS_ID);
            }
        }

        protected void AddBTDevice(List<string> componentList)
        {
            componentList.Add("s/setting.layer.bt_devices");
        }

        protected void AddAutoMotion(List<string> componentList)
        {
            // The flag is logged as T or F before it is used.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.AutoMotionModeSupport, out bool value);
            FSLogger.DebugC("KEY_AUTO_MOTION_MODE_SUPPORT: %s1", value ? "T" : "F");

            if (value)
            {
                componentList.Add("s/setting.layer.automotion");
            }
        }

        /// <summary>
        /// Skips the item only when exactly one display is reported. For example, a count of 2 or 0
        /// still adds pip and returns true. RemoveUnsupportedItems later removes pip in hospitality
        /// mode regardless.
        /// </summary>
        protected bool AddPip(List<string> componentList)
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberOfDisplay, out int count);
            FSLogger.DebugC("numberOfDisplay: %d1", count);
            if (count == 1)
            {
                FSLogger.DebugC("PIP func does not supported");
                return false;
            }

            componentList.Add("s/setting.layer.pip");
            return true;
        }

        protected void AddProjector(List<string> componentList)
        {
            // Requires a projector that is not LightHome, so this never overlaps the luxo items.
            if (FSSystemProperty.IsProjector && !FSSystemProperty.IsLightHome)
            {
                FSLogger.DebugC("AddProjector");
                componentList.Add("s/setting.layer.premire_screenfit");
            }
        }

        /// <summary>
        /// A no-op on anything other than LightHome. The front flag picks focus and keystone for
        /// the prefix position, or scalemove for the later position.
        /// </summary>
        protected void AddLuxo(List<string> componentList, bool front)
        {
            if(!FSSystemProperty.IsLightHome) { return; }

            if (front)
            {
                componentList.Add("s/setting.layer.luxo_focus");
                componentList.Add("s/setting.layer.luxo_keystone");
            }
            else
            {
                componentList.Add("s/setting.layer.luxo_scalemove");
            }
        }

        protected void AddColorSpace(List<string> componentList)
        {
            // Uses the cached IsQuavilorTv result, so only the first call reads system info.
            if (IsQuavilorTv == true)
            {
                componentList.Add("s/setting.layer.colorspace");
            }
        }

        protected void AddGameMode(List<string> componentList)
        {
            // Shares the IsQuavilorTv cache with AddColorSpace.
            if (IsQuavilorTv == true)
            {
                componentList.Add("s/setting.layer.gamemode");
            }
        }

        protected void AddEnergySaving(List<string> componentList)
        {
            componentList.Add("s/setting.layer.energy_saving");
        }

        protected void AddColorTone(List<string> componentList)
        {
            // Driven by the hotel config, not the system config.
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.ColorToneSupport, out bool value);

            if (!value) { return; }
            componentList.Add("s/setting.layer.colortone");
        }

        private void AddSupport(List<string> componentList)
        {
            componentList.Add("s/setting.layer.support");
        }

        /// <summary>
        /// Null means the property has not been read yet. After the first call it holds the result
        /// for the lifetime of this creator instance.
        /// </summary>
        private bool? isQuavilorTv = null;
        private bool IsQuavilorTv
        {
            get
            {
                try
                {
                    if (isQuavilorTv == null)
                    {
                        // The cache is set to true before the read. If the read throws, the cache
                        // stays true and later calls return true without trying again.
                        isQuavilorTv = true;
                        var manufacturer = Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                        FSLogger.ErrorC("manufacturer: %s1", manufacturer);
                        // Exact, case-sensitive match. A null or differently cased manufacturer
                        // counts as not Quavilor.
                        if (manufacturer != "Quavilor")
                        {
                            isQuavilorTv = false;
                        }
                    }
                    FSLogger.ErrorC("isQuavilorTv: %s1", isQuavilorTv == true ? "T" : "F");
                    return (bool)isQuavilorTv;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                }
                // Reached only when the read or logging throws, so a failed lookup treats the
                // device as Quavilor.
                return true;
            }
        }

        protected readonly string AITECH_CLASS_ID = "s/setting.layer.aitech";

        /// <summary>
        /// Any value other than the exact lowercase "off" adds the item, including other casings or
        /// empty text.
        /// </summary>
        protected void AddAITech(List<string> componentList)
        {
            HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.AiTechStatus, out string value);

            if (value.Equals("off")) { return; }
            componentList.Add(AITECH_CLASS_ID);
        }

        protected void AddB2BTVItems(List<string> componentList)
        {
            // Reads the same hospitality key that RemoveUnsupportedItems checks. As a result, the
            // alarm and language items appear exactly when those removals also happen.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HospitalityModeSupport, out bool value);

            if (!value) { return; }

            FSLogger.Debug("Adding B2BTV items");
            componentList.Add(CompHotelSettingAlarm.CLASS_ID);
            componentList.Add(CompHotelSettingLanguage.CLASS_ID);
        }

        protected void AddBizTVItems(List<string> componentList)
        {
            // OffTimer is added whenever BizTV is supported. OnTimer needs its own flag as well.
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.BizTVSupport, out bool value);

            if (!value) { return; }

            FSLogger.Debug("Adding BizTV items");

            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.OnTimerSupport, out bool onTimer);
            if (onTimer)
            {
                FSLogger.Debug("Adding OnTimer");
                componentList.Add(CompHotelSettingOnTimer.CLASS_ID);
            }

            componentList.Add(CompHotelSettingOffTimer.CLASS_ID);
        }

        protected void AddSmartMonitorItems(List<string> componentList)
        {
            // Eye saver is always added on a smart monitor. Wide game view also needs the hotel
            // flag.
            if(!FSSystemProperty.IsSmartMonitor) { return; }

            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.UltraWideGameViewSupport, out bool wideGameView);
            if (wideGameView) { componentList.Add(CompWideGameView.CLASS_ID); }

            componentList.Add(CompEyeSaverMode.CLASS_ID);
        }

        protected void AddGameScreenMonitorItems(List<string> componentList)
        {
            // Reads the same IsGameScreenMonitor key as AddUSBPortChangingSetupItems, so those
            // items come and go together.
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.IsGameScreenMonitor, out bool value);

            if (!value) { return; }

            componentList.Add(CompActiveAmbient.CLASS_ID);
            componentList.Add("s/setting.layer.screenratio");
        }

        protected void AddUSBPortChangingSetupItems(List<string> componentList)
        {
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.IsGameScreenMonitor, out bool value);

            if (!value) { return; }
            componentList.Add(CompUSBPortChangingSetup.CLASS_ID);
        }

        protected void AddPictureSize(List<string> componentList)
        {
            // Unlike the EU and KR creators, which add this id without a check, this helper gates
            // it on an ultra-wide monitor.
            if (PictureSizeCommon.IsUltraWideMonitor()) { componentList.Add(CompSettingPictureSize.CLASS_ID); }
        }

        protected void AddFlexMoveScreen(List<string> componentList)
        {
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.VisualControllerSupport, out bool value);

            if (!value) { return; }
            componentList.Add("s/setting.layer.flexmovescreen");
        }

        protected void AddDigitalOutputAudioFormat(List<string> componentList)
        {
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.DigitalOutputAudioFormatSupport, out bool value);

            if (!value) { return; }

            componentList.Add("s/setting.layer.audioformat");
        }

        /// <summary>
        /// Must run after every addition, because ids added after it would not be filtered. It is a
        /// no-op unless hospitality mode is supported.
        /// </summary>
        protected void RemoveUnsupportedItems(List<string> componentList)
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HospitalityModeSupport, out bool value);
            if(!value) { return; }

            var removeTargetList = new List<string> { NETWORK_CLASS_ID, "s/setting.layer.pip",
                "s/setting.layer.emanual", "s/setting.layer.storedemo", "s/setting.layer.support", "s/setting.layer.energy_saving"};

            foreach (var item in removeTargetList)
            {
                // List.Remove drops only the first matching entry and ignores ids that are absent,
                // such as emanual, which no creator here adds.
                componentList.Remove(item);
            }
        }
    }
}
