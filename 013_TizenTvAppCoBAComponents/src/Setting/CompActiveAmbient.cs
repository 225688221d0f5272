/*
 * Provides the Active Ambient accelerator entry in the hotel settings layer: one
 * ActiveAmbientElement whose UI JSON is dimmed when the feature is disabled. While it runs, it
 * listens to the VirtualScreenInfo hotel config and to the enable checker, recomputing or applying
 * the enable state on each change; OnExit removes both listeners. Selecting it sends a KPI event,
 * then either shows the disable toast or launches the settings app at sm-active-ambient.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompActiveAmbient : CompSettingAcceleratorBase, IEnableListener, IHotelConfigStrListener
    {
        public CompActiveAmbient(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompActiveAmbient");

            // settingEnable comes from the base class; the element starts dimmed when it is false.
            Elements = new Element[] {
                new ActiveAmbientElement(this, settingEnable),
            };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Listeners are added after base.Run, and RegisterUpdateHandler ends with
            // UpdateEnable, so the state is correct even if no change event ever arrives.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            // This pairs with Run; without it the singletons would keep this instance registered
            // after it exits.
            UnregisterUpdateHandler();
        }

        private void RegisterUpdateHandler()
        {
            HotelConfigAdapter.GetInstance().RegisterConfigStrChanged(HotelConfigAdapter.StrKey.VirtualScreenInfo, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.ACTIVE_AMBIENT, this);
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            HotelConfigAdapter.GetInstance().UnregisterConfigStrChanged(HotelConfigAdapter.StrKey.VirtualScreenInfo, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.ACTIVE_AMBIENT, this);
        }

        // IHotelConfigStrListener implementation
        public void OnChange(HotelConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + key + " /changedValue: " + changedValue);
            // Only VirtualScreenInfo is registered, but the key is still checked before
            // recomputing.
            if (key.Equals(HotelConfigAdapter.StrKey.VirtualScreenInfo))
            {
                UpdateEnable();
            }
        }

        public override void UpdateEnable()
        {
            // The checker recomputes the menu state first, then the cached flag is read back, so
            // SetEnableStatus gets the fresh value.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.ACTIVE_AMBIENT);
            bool isEnabled = false;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.ACTIVE_AMBIENT, out isEnabled);
            SetEnableStatus(isEnabled);
        }

        // IEnableListener implementation
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug("key: " + key + ", changedValue: " + (changedValue ? "T" : "F"));
            // Values pushed by the enable checker are applied directly, without recomputing.
            SetEnableStatus(changedValue);
        }

        public static readonly string CLASS_ID = "s/hotel.setting.layer.activeambient";

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("CompActiveAmbient Alloc");
            return new CompActiveAmbient(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_ARK_CCMAR_ACTIVE_AMBIENT";
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug();
            base.UpdateByOnShow();
            // Re-evaluated on each show so the dim state matches the current config.
            UpdateEnable();
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("CompActiveAmbient OnSelected");
            base.OnSelected(element);
            // The KPI event is sent before the disable check, so blocked selections are counted
            // too.
            KPIManager.SendSelect(this);
            if (ActiveAmbientCommon.ShowDisableInfomation())
            {
                return;
            }
            CompSettingCommon.LaunchSettingApp("sm-active-ambient", CompSettingCommon.RelocateType.Below);

        }

        public override string AcceleratorInfo()
        {
            return "AA";
        }

        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: "+ callerAppId + " ");
            // Focus is kept only when the caller app id is exactly org.tizen.menu; any other value
            // returns false.
            if (callerAppId == "org.tizen.menu")
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Element whose UI is the Active Ambient mode JSON, with flagDim holding the inverse of the
    /// enable state.
    /// </summary>
    sealed class ActiveAmbientElement : SettingAcceleratorElementBase
    {
        bool flagDim = false;

        public ActiveAmbientElement(Entity parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }

        public override void Update()
        {
            // Update does not read the enable state itself; it relies on the constructor or
            // UpdateEnable having set flagDim.
            UIJson = ResourceActiveAmbientMode.Data(flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
