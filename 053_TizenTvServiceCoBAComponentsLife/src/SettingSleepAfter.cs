/*
 * Provides a cycling toggle for the motion-sensor "sleep after" setting. The constructor creates
 * one element per value that QuickSettingControl reports and starts on the current value. modeList
 * and Elements are parallel arrays, so index i refers to the same value in both. Selecting the
 * entry advances to the next value with wrap-around, writes it, refreshes the item and posts a
 * toast; when the current value is OFF and energy regulation applies, a confirmation box comes
 * first. A MOTION_SENSOR vconf change moves CurrentElement to match a value set elsewhere.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.System.Screen;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    ///  SettingSleepAfter class.
    /// </summary>
    internal class SettingSleepAfter : Component
    {
        /// <summary>
        /// Class Name
        /// </summary>
        public static readonly string CLASS_ID = "d/art.category.setting.layer.sleepafter";

        /// <summary>
        /// The constructor of SettingSleepAfter class.
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="instanceId">The instance ID of this component</param>
        public SettingSleepAfter(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            int i = 0;
            int initIndex = 0;
            modeList = new List<ScreenManagerMotionSensorSettingValue>();
            QuickSettingControl.Instance.GetMotionSensorSettingValueInfo(out QuickSettingEventArgs args);
            // The array is sized to the value count and filled in list order, in the same order
            // modeList is built, which keeps the indices aligned.
            Elements = new Element[args.valueList.Count];
            foreach (ScreenManagerMotionSensorSettingValue value in args.valueList) {
                modeList.Add(value);
                Elements[i++] = new SettingSleepAfterElement(this, value);
            }

            currentMode = (ScreenManagerMotionSensorSettingValue)args.valueInfo.currentValue;
            // The position of the current value in modeList picks the matching element, because
            // the two lists are parallel.
            initIndex = modeList.IndexOf(currentMode);
            CurrentElement = Elements[initIndex];
        }

        /// <summary>
        /// Create SettingSleepAfter component instance.
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="instanceId">The instance ID of this component.</param>
        /// <returns>The component instance.</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingSleepAfter(parent, instanceId);
        }

        /// <summary>
        /// Called when SettingSleepAfter entered.
        /// </summary>
        /// <param name="syncCount">event count</param>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Vconf.NotifyKeyChanged(CommonVconfKeys.MOTION_SENSOR, MotionSensorChangedCB, IntPtr.Zero);
        }

        /// <summary>
        /// Called when SettingSleepAfter exited.
        /// </summary>
        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.MOTION_SENSOR, MotionSensorChangedCB);
            base.OnExit();
        }

        private void MotionSensorChangedCB(IntPtr node, IntPtr userData)
        {
            // Re-reads the setting instead of trusting currentMode, since the change may come from
            // outside this component.
            currentMode = QuickSettingControl.Instance.GetMotionSensorSettingValue();
            var index = modeList.IndexOf(currentMode);
            // Refreshes only when the selected element actually changes, which avoids a redundant
            // UpdateItem.
            if (CurrentElement != Elements[index])
            {
                CurrentElement = Elements[index];
                UpdateItem();
            }
        }

        /// <summary>
        /// Called when a element of the component is selected.
        /// </summary>
        /// <param name="element">The selected element.</param>
        public override void OnSelected(Element element) {
            base.OnSelected(element);

            currentMode = QuickSettingControl.Instance.GetMotionSensorSettingValue();
            // Leaving OFF under energy regulation needs confirmation. Only the confirm action
            // toggles, so dismissing the box leaves the setting unchanged.
            if (currentMode == ScreenManagerMotionSensorSettingValue.OFF && Singleton<ProductUtil>.GetInstance().IsEnergyRegulation == true)
            {
                MessageBoxWidget.MessageAttributes msg = MessageBoxGUIUtil.GetEnergyRegulationMessageAttributes(
                    () =>
                    {
                        ToggleSleepAfter();
                    }, ResourceHelper.GetText(ResourceHelper.TextType.SleepAfter)
                );
                MessageBoxWidget.Instance.ShowMessageBox(msg);
                return;
            }

            ToggleSleepAfter();
        }

        /// <summary>
        /// Toggle Sleep After.
        /// </summary>
        private void ToggleSleepAfter() {
            // Steps forward with wrap-around. For example, with 3 values and the current value at
            // index 2, (2 + 1) % 3 = 0 selects the first value.
            int index = (modeList.IndexOf(currentMode) + 1) % modeList.Count;
            currentMode = modeList[index];
            // The new value is written before the UI is refreshed, so the element shown matches
            // the stored setting.
            QuickSettingControl.Instance.SetMotionSensorSettingValue(currentMode);
            CurrentElement = Elements[index];
            UpdateItem();
            // The toast is posted through the event manager after the item update.
            FSEventManager.Send(o =>
            {
                ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.TURN_OFF_ON_AUTOINFO_BY_DETECTION, "");
            });
        }

        /// <summary>
        /// Last known setting value, kept in step with CurrentElement by the constructor, the
        /// change callback and ToggleSleepAfter.
        /// </summary>
        private ScreenManagerMotionSensorSettingValue currentMode;
        private List<ScreenManagerMotionSensorSettingValue> modeList;
    }

    /// <summary>
    ///  SettingSleepAfterElement class.
    /// </summary>
    internal class SettingSleepAfterElement : Element
    {
        /// <summary>
        /// Fixed at construction; each element always renders the same setting value.
        /// </summary>
        private ScreenManagerMotionSensorSettingValue mode;

        public SettingSleepAfterElement(Entity parent, ScreenManagerMotionSensorSettingValue mode) : base (parent) {
            this.mode = mode;
        }

        public override void Update() {
            // The UI JSON depends only on this element's mode; which value is active comes from
            // the parent's CurrentElement.
            UIJson = ResourceSettingSleepAfter.Data(mode).ToString();
        }
    }
}
