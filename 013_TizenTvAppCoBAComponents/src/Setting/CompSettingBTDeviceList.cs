/*
 * Implements the quick-settings tile that lists Bluetooth devices. The tile has a single element
 * whose dimmed look follows the enable flag, and a build-config boolean can switch the tile off.
 * Between Run and OnExit it follows Bluetooth adapter state changes and reruns UpdateByOnShow.
 * That method rebuilds the tile only when its visibility changes. Selecting the tile opens the
 * Bluetooth keyboard setting page when enabled and otherwise shows the disable message.
 */
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingBTDeviceList : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.bt_devices";

        public CompSettingBTDeviceList(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSettingBTDeviceList");

            // Only an explicit false in the config disables the tile; a missing key leaves
            // settingEnable true.
            if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SettingBuildQuickBT, out bool result) && result == false)
            {
                settingEnable = false;
            }

            Elements = new Element[]
            {
                new BTDeviceListElement(this, settingEnable)
            };
            // The tile has exactly one element, so it is also the current element that voice
            // commands and menus use.
            CurrentElement = Elements[0];
        }

        ~CompSettingBTDeviceList() { }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // The handler added here goes onto a static event, so OnExit must remove it. Otherwise
            // the event keeps this component alive and keeps calling it after exit.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();

            UnregisterUpdateHandler();
        }

        //////////////////////////////////////////////////////////////////////
        // Update handler
        private void RegisterUpdateHandler()
        {
            BluetoothAdapter.StateChanged += OnBluetoothStateChanged;
        }

        private void OnBluetoothStateChanged(object sender, StateChangedEventArgs e)
        {
            // Any state other than Enabled, or a null argument, counts as disabled.
            bool btEnable = (e?.BTState == BluetoothState.Enabled) ? true : false;
            FSLogger.InfoC($"FlagSupportBt() : {(SoundOutputCommon.FlagSupportBt() ? "T" : "F" )}, btEnable: {(btEnable ? "T" : "F")}");
            // When the cached support flag disagrees with the new adapter state, true is passed to
            // FlagSupportBt and UpdateByOnShow reruns, so visibility is re-checked against the
            // flag.
            if (SoundOutputCommon.FlagSupportBt() != btEnable)
            {
                SoundOutputCommon.FlagSupportBt(true);
                UpdateByOnShow();
            }
        }

        private void UnregisterUpdateHandler()
        {
            BluetoothAdapter.StateChanged -= OnBluetoothStateChanged;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC($"CompSettingBTDeviceList Alloc");
            return new CompSettingBTDeviceList(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_SPEAKER_LIST";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"CompSettingBTDeviceList OnSelected");
            base.OnSelected(element);

            KPIManager.SendSelect(this);
            // Disabled tiles still report the selection to KPI but open the disable message
            // instead of the setting app.
            if (settingEnable)
            {
                CompSettingCommon.LaunchSettingApp("add-bluetooth-keyboard", CompSettingCommon.RelocateType.Below);
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
            }
        }

        public override string AcceleratorInfo()
        {
            return "BD";
        }

        /// <summary>
        /// Keeps the last focus only when the caller is the menu app.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppStaticInfo);
            FSLogger.DebugC($"CallerAppId: {callerAppId}");
            if (callerAppId == "org.tizen.menu")
            {
                return true;
            }
            return false;
        }

        public override bool DefaultVisible()
        {
            return SoundOutputCommon.FlagSupportBt();
        }

        /// <summary>
        /// Visible only when Bluetooth is flagged as supported and the UI is in quick setting.
        /// </summary>
        private bool CheckVisible()
        {
            return SoundOutputCommon.FlagSupportBt() && CompSettingCommon.IsQuickSetting();
        }

        public override void UpdateByOnShow()
        {
            // Rebuilds only on a real change; for example, when Visible is true and
            // FlagSupportBt() turns false, visible becomes false, the flag is set and the elements
            // and item are rebuilt.
            bool replacedFlag = false;

            bool visible = CheckVisible();
            if (Visible != visible)
            {
                replacedFlag = true;
                Visible = visible;
            }

            if (replacedFlag)
            {
                UpdateElements();
                UpdateItem();
            }

            base.UpdateByOnShow();
        }
    }

    internal sealed class BTDeviceListElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Inverse of the enable flag; a disabled tile renders dimmed.
        /// </summary>
        private bool flagDim = false;

        public BTDeviceListElement(Entity parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }

        public override void Update()
        {
            // The UI JSON is rebuilt from the current dim flag each time, so a flag set by
            // UpdateEnable shows up only on the next Update.
            UIJson = ResourceBTDeviceList.Data(flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
