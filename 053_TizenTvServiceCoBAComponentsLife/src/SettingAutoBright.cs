/*
 * Presents the auto-brightness setting as a component with one element per value that
 * QuickSettingControl reports, and keeps the current element matched to the live setting. The
 * constructor fills modeList and Elements in the same order, so a value's index in modeList is
 * also the index of its element. Run subscribes AutoBrightnessChangedCB to the AUTO_BRIGHTNESS
 * vconf key, and OnExit removes that subscription before the base teardown. Both the callback and
 * the toggle re-read the setting, map it through modeList to an element and call UpdateItem.
 * Selecting flips the value, but turning it off while energy regulation is active first goes
 * through a message box.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;

using Tizen.TV.System;



namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingAutoBright : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.autobright";
        /// <summary>
        /// Last known auto-brightness value. OnSelected reads it to decide whether the message box
        /// is needed, and both the vconf callback and each toggle refresh it.
        /// </summary>
        private bool currentMode;
        private List<bool> modeList;

        public SettingAutoBright(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            int i = 0;
            int index = 0;
            modeList = new List<bool>();

            QuickSettingEventArgs info = null;
            QuickSettingControl.Instance.GetAutoBrightnessInfo(out info);

            // Elements and modeList are filled by the same loop, so modeList.IndexOf(value) is the
            // position of that value's element. Every lookup in this class depends on this.
            Elements = new Element[info.valueList.Count];
            foreach(bool item in info.valueList)
            {
                modeList.Add(item);
                Elements[i++] = new SettingAutoBrightElement(this, item);
            }

            currentMode = (bool)info.valueInfo.currentValue;
            index = modeList.IndexOf(currentMode);
            CurrentElement = Elements[index];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Vconf.NotifyKeyChanged(CommonVconfKeys.AUTO_BRIGHTNESS, AutoBrightnessChangedCB);
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.AUTO_BRIGHTNESS, AutoBrightnessChangedCB);
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingAutoBright(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.DebugC("Current mode : " + CommonUtil.Bool2String(currentMode));
            // Only the on-to-off case under energy regulation takes this path.
            // ToggleAutoBrightness is not called here; it is handed to the message attributes, so
            // the message box decides when the change happens.
            if(currentMode && Singleton<ProductUtil>.GetInstance().IsEnergyRegulation )
            {
                MessageBoxWidget.MessageAttributes attr = MessageBoxGUIUtil.GetEnergyRegulationMessageAttributes(ToggleAutoBrightness, ResourceHelper.GetText(ResourceHelper.TextType.AutoBrightness));
                MessageBoxWidget.Instance.ShowMessageBox(attr);
            }
            else
            {
                ToggleAutoBrightness();
            }
          
        }

        private void AutoBrightnessChangedCB(IntPtr node, IntPtr userData)
        {
            currentMode = QuickSettingControl.Instance.GetAutoBrightness();
            int index = modeList.IndexOf(currentMode);
            // The element is swapped and the item redrawn only when the new value maps to a
            // different element. A notification that matches the element already shown causes no
            // redraw.
            if (base.CurrentElement != base.Elements[index])
            {
                base.CurrentElement = base.Elements[index];
                UpdateItem();
            }
        }

        private void ToggleAutoBrightness()
        {
            // Negates the value read back from QuickSettingControl rather than the cached field.
            // For example, a read of false writes true and selects the element at
            // modeList.IndexOf(true).
            currentMode = !QuickSettingControl.Instance.GetAutoBrightness();
            QuickSettingControl.Instance.SetAutoBrightness(currentMode);
            int index = modeList.IndexOf(currentMode);
            CurrentElement = Elements[index];

            UpdateItem();
        }
    }
	
    class SettingAutoBrightElement : Element
    {
        private bool mode;

        public SettingAutoBrightElement(Entity parent, bool mode) : base(parent)
        {
            this.mode = mode;
        }

        public override void Update()
        {
            // Each element renders the fixed mode it was given at construction. UIJson is rebuilt
            // from the resource data for that mode.
            UIJson = ResourceSettingAutoBright.Data(mode).ToString();
        }
    }
}
