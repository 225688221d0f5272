/*
 * Implements the zoom-to-fill setting accelerator, which moves a hotel integer config through Off
 * and two zoom modes each time it is selected. Three elements are built up front, one per mode,
 * and the config value is used as an index to pick the one shown. Run registers listeners for that
 * config, the CEC device OSD name and the checker's zoom-to-fill enable flag, and OnExit removes
 * them. ZoomToFillCommon holds the disabled-toast check that runs before a toggle, plus a
 * panel-resolution support check.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using HotelCommon = Tizen.Tv.App.FirstScreen.Hotel.Common;
using Resource = Tizen.Tv.App.CoBA.Components.Hotel.ResourceHotel;
using Util = Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompZoomToFill : CompSettingAcceleratorBase, IEnableListener, HotelCommon.Config.IHotelConfigIntListener, IConfigStrListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.zoomtofill";

        public CompZoomToFill(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The element order must match the ZoomToFill enum, because the config value 0, 1 or 2
            // is used directly as an index into this array.
            Elements = new Element[]
            {
                new ZoomToFillElement(this, ResourceZoomToFill.UIType.OffMenu, settingEnable),
                new ZoomToFillElement(this, ResourceZoomToFill.UIType.ZoomOption1, settingEnable),
                new ZoomToFillElement(this, ResourceZoomToFill.UIType.ZoomOption2, settingEnable)
            };
            CurrentElement = Elements[CurrentZoomToFill()]; 
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompZoomToFill(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration happens after the base Run and ends with UpdateEnable, so the enabled
            // state is worked out as soon as listening starts.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Max is not a mode. It is the number of modes, 3, and serves as the modulus when cycling.
        /// </summary>
        private enum ZoomToFill { Off, Zoom1, Zoom2, Max }
        private int CurrentZoomToFill()
        {
            HotelCommon.Config.HotelConfigAdapter.GetInstance().GetConfigInt(HotelCommon.Config.HotelConfigAdapter.IntKey.ZoomToFill, out int index);
            FSLogger.Debug($"Current Index: {index}, Current Mode: {(ZoomToFill)index}");
            return index;
        }

        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CEC_DEVICE_OSD_NAME, this);
            HotelCommon.Config.HotelConfigAdapter.GetInstance().RegisterConfigIntChanged(HotelCommon.Config.HotelConfigAdapter.IntKey.ZoomToFill, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.ZOOM_TO_FILL, this);
            UpdateEnable(); 
        }
        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CEC_DEVICE_OSD_NAME, this);
            HotelCommon.Config.HotelConfigAdapter.GetInstance().UnregisterConfigIntChanged(HotelCommon.Config.HotelConfigAdapter.IntKey.ZoomToFill, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.ZOOM_TO_FILL, this);
        }

        /// <summary>
        /// The checker first recomputes the zoom-to-fill flag, and only then is its cached result
        /// read back, so these two calls must stay in this order.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.ZOOM_TO_FILL);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.ZOOM_TO_FILL, out bool result);
            SetEnableStatus(result);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SMNT_CCDEC_ZOOM_TO_FILL";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the checker reports the menu as disabled, a toast is shown and the mode stays
            // as it is.
            if (ZoomToFillCommon.ShowDisableInfomation())
            {
                return;
            }
            ToggleZoomToFill();
        }

        public override string AcceleratorInfo()
        {
            // Encodes the current mode index; for example, Zoom1 gives CS_1.
            return "CS_" + CurrentZoomToFill().ToString();
        }

        private void ToggleZoomToFill()
        {
            int index = CurrentZoomToFill();
            // Moves to the next mode and wraps around: 0 becomes 1, 1 becomes 2, and 2 becomes (2
            // + 1) % 3 = 0, which is Off.
            index = (index + 1) % (int)ZoomToFill.Max;
            FSLogger.Debug($"Set Index: {index}, Set Mode: {(ZoomToFill)index}");
            // The pillar box app is launched only when entering Zoom1, not when entering Zoom2 or
            // Off.
            if(index == (int)ZoomToFill.Zoom1)
            {
                ChangePillarBoxBackground();
            }
            // The new index is saved to hotel config, and the matching element is shown at once
            // rather than after a config change callback.
            HotelCommon.Config.HotelConfigAdapter.GetInstance().SetConfigInt(HotelCommon.Config.HotelConfigAdapter.IntKey.ZoomToFill, index);
            CurrentElement = Elements[index];
            UpdateItem();
        }

        private void ChangePillarBoxBackground()
        {
            FSLogger.Debug("ChangePillarBoxBackground");
            // These properties ask for the app to be launched with a transparent background and
            // without raising its window.
            Dictionary<string, string> appLaunchProperties = new Dictionary<string, string>
            {
                { Tizen.Tv.App.CoBA.Components.Hotel.Common.Constants.NO_RAISE_WINDOW, "enable" },
                { Tizen.Tv.App.CoBA.Components.Hotel.Common.Constants.BG_TYPE, "transparent" },
            };
            Util.AppLauncher.LaunchApp("com.quavilor.tv.pillarbox", appLaunchProperties, false);
        }

        // interface
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            SetEnableStatus(changedValue);
        }

        public void OnChange(HotelCommon.Config.HotelConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            // The passed value is ignored and the config is read again, so the element shown
            // follows the stored index.
            CurrentElement = Elements[CurrentZoomToFill()];
            UpdateItem();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            UpdateEnable();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            UpdateEnable();
        }
    }

    /// <summary>
    /// Represents one selectable mode. flagDim holds the inverse of the enabled state and is passed
    /// to the resource lookup that builds the UI JSON.
    /// </summary>
    internal sealed class ZoomToFillElement : SettingAcceleratorElementBase
    {
        private readonly ResourceZoomToFill.UIType uiType;
        private bool flagDim = false;

        public ZoomToFillElement(Entity parent, ResourceZoomToFill.UIType type, bool enable) : base(parent)
        {
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourceZoomToFill.GetUIResources(uiType, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            // The menu is updated before flagDim changes, so the new dim state only reaches the UI
            // JSON on the next Update.
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Common code for Zoom To Fill
    /// </summary>
    public sealed class ZoomToFillCommon
    {
        public static bool ShowDisableInfomation()
        {
            // If the checker query itself fails, the error is logged and false is returned, so the
            // caller goes on to toggle the mode.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.ZOOM_TO_FILL, out bool flagEnable))
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (!flagEnable)
            {
                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(Resource.Text(Resource.TextType.SupportOnlyFor32_49)));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Support needs a smart monitor whose panel width and height in hotel config match one of
        /// the listed sizes; any other device returns false.
        /// </summary>
        public static bool FlagSupportZoomToFill()
        {
            FSLogger.Debug("FlagSupportZoomToFill");

            HotelCommon.Config.HotelConfigAdapter.GetInstance().GetConfigInt(HotelCommon.Config.HotelConfigAdapter.IntKey.PanelWidth, out int xRes);
            HotelCommon.Config.HotelConfigAdapter.GetInstance().GetConfigInt(HotelCommon.Config.HotelConfigAdapter.IntKey.PanelHeight, out int yRes);

            if (FSSystemProperty.IsSmartMonitor)
            {
                // 3440x1440, 5120x1440
                if ((xRes == 3440 && yRes == 1440) || (xRes == 5120 && yRes == 1440))
                {
                    FSLogger.Debug("Zoom to Fill supported");
                    return true;
                }
            }

            return false;
        }
    }
}
