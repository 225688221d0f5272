/*
 * Presents motion-detector sensitivity as a component whose elements are the integer values
 * reported by QuickSettingControl. The values are built in the same order as modeList, so a
 * value's index picks its element. Run subscribes to the MOTION_SENSOR_SENSITIVITY vconf key and
 * OnExit removes that subscription. The callback re-reads the value and moves the current element
 * only when it differs. Selecting advances the setting to the next value in the list, writes it,
 * redraws the item and then shows a sensitivity toast.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingMotionDetector : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.motiondetector";
        /// <summary>
        /// Cached sensitivity value. It is overwritten from QuickSettingControl before each use, so
        /// it is never trusted on its own.
        /// </summary>
        private int currentMode;
        private List<int> modeList;

        public SettingMotionDetector(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            int i = 0;
            int index = 0;
            modeList = new List<int>();

            QuickSettingEventArgs info = null;
            QuickSettingControl.Instance.GetMotionDetectorInfo(out info);

            Elements = new Element[info.valueList.Count];
            foreach(int item in info.valueList)
            {
                modeList.Add(item);
                Elements[i++] = new SettingMotionDetectorElement(this, item);
            }

            currentMode = (int)info.valueInfo.currentValue;
            index = modeList.IndexOf(currentMode);
            CurrentElement = Elements[index];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingMotionDetector(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Vconf.NotifyKeyChanged(CommonVconfKeys.MOTION_SENSOR_SENSITIVITY, MotionSensorSensitivityUpdated);
        } 

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.MOTION_SENSOR_SENSITIVITY, MotionSensorSensitivityUpdated);
            base.OnExit();
        }
			 
	    #region ===================================== Component Methods =====================================
        private void MotionSensorSensitivityUpdated(IntPtr node, IntPtr userData)
        {
			currentMode = QuickSettingControl.Instance.GetMotionSensitivityValue();
			// This runs on every change notification, not only on failure, and it logs the value
			// just read.
			FSLogger.ErrorC("MotionSensorDataUpdated current mode [" + currentMode + "]"); 
			
            int index = modeList.IndexOf(currentMode);
            if (base.CurrentElement != base.Elements[index])
            {
                base.CurrentElement = base.Elements[index];
                UpdateItem();
            }
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // The starting point is the live value from QuickSettingControl, not the cached field.
            currentMode = QuickSettingControl.Instance.GetMotionSensitivityValue();
            // Cycles through modeList with wrap-around. With three values and the current one at
            // index 2, (2 + 1) % 3 gives 0, the first value.
            int index = (modeList.IndexOf(currentMode) + 1) % modeList.Count;
            currentMode = modeList[index];
            QuickSettingControl.Instance.SetMotionSensitivityValue(currentMode);
            CurrentElement = Elements[index];
			
            UpdateItem();
            // The toast goes through FSEventManager.Send as a callback. This happens after the new
            // value has been written and the item updated.
            FSEventManager.Send(obj => 
            {
               ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.MOTION_DETECT_SENSITIVITY, "");
            });
        }


	    #endregion
    }
    class SettingMotionDetectorElement : Element
    {
        private int mode;

        public SettingMotionDetectorElement(Entity parent, int mode) : base(parent)
        {
            this.mode = mode;
        }

        public override void Update()
        {
            // Renders the fixed sensitivity value this element was built with.
            UIJson = ResourceMotionDetector.Data(mode).ToString();
        }
    }
}
