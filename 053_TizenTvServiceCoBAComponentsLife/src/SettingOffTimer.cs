/*
 * Presents the ambient off-timer as a component whose elements are the
 * ScreenManagerAmbientOfftimerSettingValue entries that QuickSettingControl reports. The entries
 * are stored in modeList in the same order as Elements, so a value's index picks its element. Run
 * subscribes OffTimerChangedCB to the OFF_TIMER vconf key and OnExit unsubscribes it. Selecting
 * steps the live timer value to the next entry with wrap-around, writes it and redraws. The
 * callback mirrors outside changes onto the current element.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.System;

using ScreenManager = Tizen.TV.System.Screen.ScreenManager;
using ScreenManagerAmbientOfftimerSettingValue = Tizen.TV.System.Screen.ScreenManagerAmbientOfftimerSettingValue;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingOffTimer : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.offtimer";
        private ScreenManagerAmbientOfftimerSettingValue currentMode;
        /// <summary>
        /// Holds the timer values in the order reported by GetAmbientTimerInfo. This order defines
        /// both the element order and the selection cycle.
        /// </summary>
        private List<ScreenManagerAmbientOfftimerSettingValue> modeList;

        public SettingOffTimer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            int i = 0;
            int index = 0;
            modeList = new List<ScreenManagerAmbientOfftimerSettingValue>();

            QuickSettingEventArgs info = null;
            QuickSettingControl.Instance.GetAmbientTimerInfo(out info);

            Elements = new Element[info.valueList.Count];
            foreach(ScreenManagerAmbientOfftimerSettingValue item in info.valueList)
            {
                modeList.Add(item);
                Elements[i++] = new SettingOffTimerElement(this, item);
            }

            currentMode = (ScreenManagerAmbientOfftimerSettingValue)info.valueInfo.currentValue;
            index = modeList.IndexOf(currentMode);
            CurrentElement = Elements[index];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Vconf.NotifyKeyChanged(CommonVconfKeys.OFF_TIMER, OffTimerChangedCB);
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.OFF_TIMER, OffTimerChangedCB);
            base.OnExit();
        }

		public static Component Alloc(Component parent, string instanceId)
		{
			return new SettingOffTimer(parent, instanceId);
		}

	    #region ===================================== Component Methods =====================================
		public override void OnSelected(Element element)
		{
			base.OnSelected(element);

			// Starts from the live timer value rather than the cached field.
			currentMode = QuickSettingControl.Instance.GetAmbientTimer();
			// Advances one entry and wraps. With four entries and the current at index 3, (3 + 1)
			// % 4 is 0, the first entry.
			int index = (modeList.IndexOf(currentMode) + 1) % modeList.Count;
			currentMode = modeList[index];
			QuickSettingControl.Instance.SetAmbientTimer(currentMode);
			CurrentElement = Elements[index];
			
			// Unlike the frame off-timer and motion detector, no toast follows this change.
			UpdateItem();
		}

        #endregion ==================================================================================================

        private void OffTimerChangedCB(IntPtr node, IntPtr userData)
        {
            currentMode = QuickSettingControl.Instance.GetAmbientTimer();
            int index = modeList.IndexOf(currentMode);
            // Redraws only when the notified value maps to a different element than the one shown.
            if (base.CurrentElement != base.Elements[index])
            {
                base.CurrentElement = base.Elements[index];
                UpdateItem();
            }
        }
    }
	
    class SettingOffTimerElement : Element
    {
        private ScreenManagerAmbientOfftimerSettingValue mode;

        public SettingOffTimerElement(Entity parent, ScreenManagerAmbientOfftimerSettingValue mode) : base(parent)
        {
            this.mode = mode;
        }

        public override void Update()
        {
            // Renders the fixed timer value this element was built with.
            UIJson = ResourceSettingOffTimer.Data(mode).ToString();
        }
    }
}
