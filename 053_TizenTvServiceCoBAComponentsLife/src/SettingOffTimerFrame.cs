/*
 * Presents the frame off-timer (sleep-after) setting as a component whose elements are the
 * OffTimerValueFrame values reported by QuickSettingControl. The values are kept in modeList in
 * the same order as Elements. Unlike the sibling settings, it checks that the current value is in
 * the list: the constructor hides the component when it is not, and the vconf callback ignores
 * such values. Run and OnExit subscribe and unsubscribe the OFF_TIMER_FRAME key. Selecting steps
 * to the next value, writes it, redraws, and shows a toast unless the new value is Off.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingOffTimerFrame : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.offtimerframe";
        private OffTimerValueFrame currentMode;
        private List<OffTimerValueFrame> modeList;

        public SettingOffTimerFrame(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            int i = 0;
            int index = 0;
            modeList = new List<OffTimerValueFrame>();

            QuickSettingEventArgs info = null;
            QuickSettingControl.Instance.GetFrameOffTimerInfo(out info);

            Elements = new Element[info.valueList.Count];
            foreach(OffTimerValueFrame item in info.valueList)
            {
                modeList.Add(item);
                Elements[i++] = new SettingOffTimerFrameElement(this, item);
            }

            currentMode = (OffTimerValueFrame)info.valueInfo.currentValue;
            // IndexOf returns -1 when the current value is not among the reported values.
            index = modeList.IndexOf(currentMode);

            //Not valid values
            if(index < 0 || index >= Elements.Length)
            {
                FSLogger.ErrorC("Exception case, SettingOffTimerFrame option was out of current exist list!");
                Visible = false;
                return;
            }

            CurrentElement = Elements[index];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Vconf.NotifyKeyChanged(CommonVconfKeys.OFF_TIMER_FRAME, OffTimerChangedCB);
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.OFF_TIMER_FRAME, OffTimerChangedCB);
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingOffTimerFrame(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Starts from the live value rather than the cached field.
            currentMode = QuickSettingControl.Instance.GetFrameOffTimer();
            // Wraps to the start after the last value. A live value missing from the list gives
            // IndexOf -1, and (-1 + 1) % n lands on index 0.
            int index = (modeList.IndexOf(currentMode) + 1) % modeList.Count;
            currentMode = modeList[index];
            QuickSettingControl.Instance.SetFrameOffTimer(currentMode);
            CurrentElement = Elements[index];
            UpdateItem();

            // Switching to Off sends no toast; any other value sends the turn-off-after-time toast
            // through FSEventManager.Send.
            if (modeList[index] == OffTimerValueFrame.Off)
            {
                FSLogger.DebugC("[Sleep After] change to Off, No need to show toast message!");
            }
            else
            {
                FSEventManager.Send(obj =>
                {
                    ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.TURN_OFF_BY_AFTER_TIME, "");
                });
            }
        }

        private void OffTimerChangedCB(IntPtr node, IntPtr userData)
        {
            currentMode = QuickSettingControl.Instance.GetFrameOffTimer();
            int index = modeList.IndexOf(currentMode);
            // A value outside the list is logged and ignored, so Elements is never indexed with -1
            // and the shown element stays as it was.
            if (index < 0)
            {
                FSLogger.ErrorC("SettingOffTimerFrame option was out of current exist list!");
                return;
            }
            if (base.CurrentElement != base.Elements[index])
            {
                base.CurrentElement = base.Elements[index];
                UpdateItem();
            }
        }
    }

    class SettingOffTimerFrameElement : Element
    {
        private OffTimerValueFrame mode;

        public SettingOffTimerFrameElement(Entity parent, OffTimerValueFrame mode) : base(parent)
        {
            this.mode = mode;
        }

        public override void Update()
        {
            // Passes the enum to the resource data as its int value.
            UIJson = ResourceSettingOffTimerFrame.Data((int)mode).ToString();
        }
    }
}
