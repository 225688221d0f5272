/*
 * Presents the night-mode on/off setting as a component with one element per boolean value that
 * QuickSettingControl reports. The values are kept in modeList in the same order as Elements, so a
 * value's index picks its element. Run subscribes NightModeUpdateCallback to the FRAME_NIGHTMODE
 * vconf key, and OnExit unsubscribes it before the base teardown. Selecting flips the live value,
 * writes it back, moves the current element and then sends a toast whose ID depends on the device.
 * The callback follows changes made elsewhere and redraws only when the mapped element changes.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingNightMode : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.nightmode";
        /// <summary>
        /// Last night-mode value either written by OnSelected or read by the callback.
        /// </summary>
        private bool currentMode;
        private List<bool> modeList;

        public SettingNightMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            int i = 0;
            int index = 0;
            modeList = new List<bool>();

            QuickSettingEventArgs info = null;
            QuickSettingControl.Instance.GetNightModeInfo(out info);

            Elements = new Element[info.valueList.Count];
            foreach(bool item in info.valueList)
            {
                modeList.Add(item);
                Elements[i++] = new SettingNightModeElement(this, item);
            }

            currentMode = (bool)info.valueInfo.currentValue;
            index = modeList.IndexOf(currentMode);
            CurrentElement = Elements[index];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingNightMode(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Vconf.NotifyKeyChanged(CommonVconfKeys.FRAME_NIGHTMODE, NightModeUpdateCallback);
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.FRAME_NIGHTMODE, NightModeUpdateCallback);
            base.OnExit();
        }
        #region ================================ Components Methods ================================
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Negates the value read back from QuickSettingControl, not the cached field. For
            // example, a read of true writes false and selects the element at
            // modeList.IndexOf(false).
            currentMode = !QuickSettingControl.Instance.GetNightMode();
            QuickSettingControl.Instance.SetNightMode(currentMode);
            int index = modeList.IndexOf(currentMode);
            CurrentElement = Elements[index];

            UpdateItem();
            // The toast is shown from a callback passed to FSEventManager.Send, after UpdateItem.
            FSEventManager.Send(obj =>
            {
                    // Picks between two toast IDs. The first is used only when
                    // CommonUtil.TizenYear is 22 or lower and the chipset string matches exactly;
                    // every other device gets the second.
                    if((CommonUtil.TizenYear <= 22) && (CommonUtil.Chipset == "KANTSU2E") )
                    {
                        ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.TURN_OFF_AUTOINFO_BY_LIGHT_FM_32, "");
                    }
                    else
                    {
                        ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.TURN_OFF_ON_AUTOINFO_BY_LIGHT, "");
                    }
            });
        }
        #endregion
        private void NightModeUpdateCallback(IntPtr node, IntPtr userData)
        {
            currentMode = QuickSettingControl.Instance.GetNightMode();
            int index = modeList.IndexOf(currentMode);
            // Skips the redraw when the notified value already maps to the shown element.
            if (base.CurrentElement != base.Elements[index])
            {
                base.CurrentElement = base.Elements[index];
                UpdateItem();
            }
        }
    }

    class SettingNightModeElement : Element
    {
        private bool mode;

        public SettingNightModeElement(Entity parent, bool mode) : base(parent)
        {
            this.mode = mode;
        }

        public override void Update()
        {
            // Renders the fixed boolean mode this element was built with.
            UIJson = ResourceSettingNightMode.Data(mode).ToString();
        }
    }
}
