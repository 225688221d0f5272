/*
 * Provides the settings accelerator for input devices as a single InputDeviceElement. The element
 * is built in the constructor, or on the first UpdateByOnShow when the base marks the cache in
 * use. Selecting it records a KPI select event and opens the settings app on the device-manager
 * page.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingInputDevice : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.input_device";

        public CompSettingInputDevice(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompSettingInputDevice");

            // With no cache the element is built at once; otherwise building waits for
            // UpdateByOnShow, which creates it when the component is first shown.
            if (useCache == false)
            {
                Elements = new Element[] { new InputDeviceElement(this) };

                CurrentElement = Elements[0];
            }
        }

        ~CompSettingInputDevice()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("CompSettingInputDevice Alloc");
            return new CompSettingInputDevice(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_TV_SID_MENU_INPUT_DEVICE_MANAGER";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("CompSettingInputDevice OnSelected");

            base.OnSelected(element);

            KPIManager.SendSelect(this);

            CompSettingCommon.LaunchSettingApp("device-manager", CompSettingCommon.RelocateType.None, false);
        }

        public override string AcceleratorInfo()
        {
            return "ID";
        }

        public override bool WantToMaintainLastFocus()
        {
            string caller = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);

            FSLogger.Debug("CallerAppId: %s", caller);

            // Focus is kept only when the caller app id exactly matches this string; a null or any
            // other id gives false.
            if (caller == "org.tizen.menu")
            {
                return true;
            }

            return false;
        }

        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                Elements = new Element[] { new InputDeviceElement(this) };

                CurrentElement = Elements[0];

                UpdateElements();

                UpdateItem();
            }

            // useCache is cleared after the first show, so later shows skip the rebuild and go
            // straight to the base update.
            useCache = false;

            base.UpdateByOnShow();
        }
    }
}
