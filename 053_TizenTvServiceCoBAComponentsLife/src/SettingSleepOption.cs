/*
 * Backs the sleep-option settings entry. On selection it opens a popup service with the current
 * sleep-after, motion-detector and night-mode choices, then applies the choices the popup sends
 * back and pushes changes made elsewhere back to the popup. The constructor reads each setting's
 * allowed values and current value from QuickSettingControl once. Whether the TV reports a motion
 * sensor decides which sleep-after list is used and whether motion-detector data exists at all.
 * Each setting is kept as a mode plus its position in its list, and the popup exchanges only
 * positions. Run registers vconf key listeners that refresh these pairs, and OnExit removes them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.DataObject;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.System;
using Tizen.TV.System.Screen;
using static Tizen.TV.System.Screen.ScreenManager;
using static Tizen.TV.System.Vconf;
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class SettingSleepOption : Core.Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.sleepoption";

        //Current parameters of Sleep Option function
        private ScreenManagerMotionSensorSettingValue sleepAfterSMDCurrentMode;
        private OffTimerValueFrame sleepAfterNSMDCurrentMode;
        private int motionDetectorCurrentMode;
        private bool nightModeCurrentMode;

        /// <summary>
        /// Positions of the current modes in the lists below. The constructor sets them with
        /// IndexOf, which gives -1 when the current value is not in its list, and each index is
        /// kept in step with its mode field above.
        /// </summary>
        private int sleepAfterSMDCurrentIndex;
        private int sleepAfterNSMDCurrentIndex;
        private int motionDetectorCurrentIndex;
        private int nightModeCurrentIndex;

        /// <summary>
        /// Filled once in the constructor and never changed afterwards, so an index received from
        /// the popup is read against the list order seen at construction. Only one of the two
        /// sleep-after lists is filled, chosen by supportMotionDector, and the motion-detector list
        /// also stays empty without a motion sensor.
        /// </summary>
        private List<ScreenManagerMotionSensorSettingValue> sleepAfterSMDModeList = new List<ScreenManagerMotionSensorSettingValue>();
        private List<OffTimerValueFrame> sleepAfterNSMDModeList = new List<OffTimerValueFrame>();
        private List<int> motionDetectorModeList = new List<int>();
        private List<bool> nightModeModeList = new List<bool>();
        /// <summary>
        /// Read once at construction and fixes the branch every later method takes, so a change in
        /// sensor support is not seen until a new instance is made.
        /// </summary>
        private bool supportMotionDector;

        public SettingSleepOption(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // A single element that is also the current one; it supplies the UI JSON for this
            // entry.
            Elements = new BPI.Element[] { new SettingSleepOptionElement(this) };
            CurrentElement = Elements[0];

            // Must be set before the lists are loaded, because it selects which
            // QuickSettingControl queries run.
            supportMotionDector = QuickSettingControl.Instance.IsMotionSensorSupported();

            //Prepare data for SleepAfter
            if (supportMotionDector)
            {
                //Get SleepAfter state and list values    
                QuickSettingControl.Instance.GetMotionSensorSettingValueInfo(out QuickSettingEventArgs sleepAfterSMDEventArgs);
                foreach (ScreenManagerMotionSensorSettingValue item in sleepAfterSMDEventArgs.valueList)
                {
                    sleepAfterSMDModeList.Add(item);
                }
                sleepAfterSMDCurrentMode = (ScreenManagerMotionSensorSettingValue)sleepAfterSMDEventArgs.valueInfo.currentValue;
                // The current value is taken from the event args and located in the list just
                // built; for example, a list [A, B, C] with current value B gives index 1.
                sleepAfterSMDCurrentIndex = sleepAfterSMDModeList.IndexOf(sleepAfterSMDCurrentMode);

                //Get MotionDetector state and list values
                QuickSettingControl.Instance.GetMotionDetectorInfo(out QuickSettingEventArgs motionDetectorEventArgs);
                foreach (int item in motionDetectorEventArgs.valueList)
                {
                    motionDetectorModeList.Add(item);
                }
                motionDetectorCurrentMode = (int)motionDetectorEventArgs.valueInfo.currentValue;
                motionDetectorCurrentIndex = motionDetectorModeList.IndexOf(motionDetectorCurrentMode);
            }
            else
            {
                //Get SleepAfter state and list values    
                QuickSettingControl.Instance.GetFrameOffTimerInfo(out QuickSettingEventArgs sleepAfterNSMDEventArgs);
                foreach (OffTimerValueFrame item in sleepAfterNSMDEventArgs.valueList)
                {
                    sleepAfterNSMDModeList.Add(item);
                }
                sleepAfterNSMDCurrentMode = (OffTimerValueFrame)sleepAfterNSMDEventArgs.valueInfo.currentValue;
                sleepAfterNSMDCurrentIndex = sleepAfterNSMDModeList.IndexOf(sleepAfterNSMDCurrentMode);
            }

            //Get NightMode state and list values    
            QuickSettingControl.Instance.GetNightModeInfo(out QuickSettingEventArgs nightModeEventArgs);
            // Night mode is loaded whatever the sensor support, so its data is always sent to the
            // popup.
            foreach (bool item in nightModeEventArgs.valueList)
            {
                nightModeModeList.Add(item);
            }
            nightModeCurrentMode = (bool)nightModeEventArgs.valueInfo.currentValue;
            nightModeCurrentIndex = nightModeModeList.IndexOf(nightModeCurrentMode);
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new SettingSleepOption(parent, instanceId);
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
            // When the popup service is not ready, selection does nothing beyond the base
            // handling. DataUpdateCB is passed as the callback that receives the user's choice.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("sleep_option_popup"))
            {
                Singleton<ServiceManager>.GetInstance().InvokeService("sleep_option_popup", CreateInvokeData(), DataUpdateCB);
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Listeners start here rather than in the constructor, and each one is paired with an
            // IgnoreKeyChanged call in OnExit.
            Vconf.NotifyKeyChanged(CommonVconfKeys.MOTION_SENSOR, MotionSensorChangedCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(CommonVconfKeys.OFF_TIMER_FRAME, OffTimerChangedCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(CommonVconfKeys.MOTION_SENSOR_SENSITIVITY, MotionSensorSensitivityChangedCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(CommonVconfKeys.FRAME_NIGHTMODE, NightModeChangedCB, IntPtr.Zero);
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.MOTION_SENSOR, MotionSensorChangedCB);
            Vconf.IgnoreKeyChanged(CommonVconfKeys.OFF_TIMER_FRAME, OffTimerChangedCB);
            Vconf.IgnoreKeyChanged(CommonVconfKeys.MOTION_SENSOR_SENSITIVITY, MotionSensorSensitivityChangedCB);
            Vconf.IgnoreKeyChanged(CommonVconfKeys.FRAME_NIGHTMODE, NightModeChangedCB);
            base.OnExit();
        }

        private Dictionary<string, string> CreateInvokeData()
        {
            // Each item is sent as a JSON string inside a flat string dictionary. The
            // motionDetectorData key is present only when a motion sensor is supported, so the
            // receiver sees it as optional.
            Dictionary<string, string> dataDictionary = new Dictionary<string, string>
            {
                { "title", ResourceHelper.GetText(ResourceHelper.TextType.SleepOptions) },
                { "buttonText", ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SetUp) },
                { "sleepAfterData", JsonConvert.SerializeObject(GetSleepAfterData()) }
            };

            if (supportMotionDector)
            {
                dataDictionary.Add("motionDetectorData", JsonConvert.SerializeObject(GetMotionDetectorData()));
            }

            dataDictionary.Add("nightModeData", JsonConvert.SerializeObject(GetNightModeData()));

            return dataDictionary;
        }

        /// <summary>
        /// Picks the description, option labels and current index for whichever sleep-after list is
        /// in use. The labels come from SleepOptionCommon, while the index comes from this instance
        /// and is read by the popup as a position in those labels.
        /// </summary>
        public SleepOptionItem GetSleepAfterData()
        {
            OptionType type = OptionType.LEFT;
            ItemType tag = ItemType.SLEEPAFTER;
            string title = ResourceHelper.GetText(ResourceHelper.TextType.OptionsSleepAfter);

            if (supportMotionDector)
            {
                string description = SleepOptionCommon.SleepAfterDesSupportMotionDetector;
                List<string> list = SleepOptionCommon.SleepAfterOptionListSupportMotionDetector;
                return new SleepOptionItem(type, tag, title, sleepAfterSMDCurrentIndex, description, list);
            }

            string desNotSupportMotionDetectorShare = SleepOptionCommon.SleepAfterDesNotSupportMotionDetector;
            List<string> listNotSupportMotionDetectorShare = SleepOptionCommon.SleepAfterOptionListNotSupportMotionDetector;
            return new SleepOptionItem(type, tag, title, sleepAfterNSMDCurrentIndex, desNotSupportMotionDetectorShare, listNotSupportMotionDetectorShare);
        }

        public SleepOptionItem GetMotionDetectorData()
        {
            OptionType type = OptionType.LEFT;
            ItemType tag = ItemType.MOTION_SENSOR;
            string title = ResourceHelper.GetText(ResourceHelper.TextType.MotionDetector);
            string description = SleepOptionCommon.MotionDetectorDes;
            List<string> list = SleepOptionCommon.MotionDetectorOptionList;
            return new SleepOptionItem(type, tag, title, motionDetectorCurrentIndex, description, list);
        }

        public SleepOptionItem GetNightModeData()
        {
            OptionType type = OptionType.RIGHT;
            ItemType tag = ItemType.NIGHT_MODE;
            string title = ResourceHelper.GetText(ResourceHelper.TextType.NightMode);
            string description = SleepOptionCommon.NightModeDes;
            // Night mode has no option label list, so it is sent with a null list and only its
            // current index.
            List<string> list = null;
            return new SleepOptionItem(type, tag, title, nightModeCurrentIndex, description, list);
        }

        /// <summary>
        /// Receives the popup's choice as a string dictionary. UpdateType selects the setting, and
        /// StateIndex is a position in that setting's list; the mode at that position is stored and
        /// written through QuickSettingControl. Example: UpdateType "Night Mode" with StateIndex
        /// "1" stores nightModeModeList[1] and passes it to SetNightMode. A missing StateIndex
        /// parses an empty string and throws FormatException, and an index outside the list throws
        /// ArgumentOutOfRangeException. Unknown UpdateType values, or an argument that is not a
        /// dictionary, change nothing.
        /// </summary>
        public void DataUpdateCB(object obj)
        {
            if (obj is Dictionary<string, string> dataDict)
            {
                string updateType = dataDict.ContainsKey("UpdateType") ? dataDict["UpdateType"] : string.Empty;
                int stateIndex = int.Parse(dataDict.ContainsKey("StateIndex") ? dataDict["StateIndex"] : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
                if (updateType == "Sleep After")
                {
                    // The same "Sleep After" choice goes either to the motion-sensor setting or to
                    // the frame off-timer, depending on sensor support.
                    if (supportMotionDector)
                    {
                        sleepAfterSMDCurrentIndex = stateIndex;
                        sleepAfterSMDCurrentMode = sleepAfterSMDModeList[sleepAfterSMDCurrentIndex];
                        QuickSettingControl.Instance.SetMotionSensorSettingValue(sleepAfterSMDCurrentMode);
                    }
                    else
                    {
                        sleepAfterNSMDCurrentIndex = stateIndex;
                        sleepAfterNSMDCurrentMode = sleepAfterNSMDModeList[sleepAfterNSMDCurrentIndex];
                        QuickSettingControl.Instance.SetFrameOffTimer(sleepAfterNSMDCurrentMode);
                    }
                }
                else if (updateType == "Motion Detector")
                {
                    motionDetectorCurrentIndex = stateIndex;
                    motionDetectorCurrentMode = motionDetectorModeList[motionDetectorCurrentIndex];
                    QuickSettingControl.Instance.SetMotionSensitivityValue(motionDetectorCurrentMode);
                }
                else if (updateType == "Night Mode")
                {
                    nightModeCurrentIndex = stateIndex;
                    nightModeCurrentMode = nightModeModeList[nightModeCurrentIndex];
                    QuickSettingControl.Instance.SetNightMode(nightModeCurrentMode);
                }
            }
        }

        /// <summary>
        /// Sends a setting's new position to the popup's update service as a decimal string, or
        /// sends nothing when that service is not ready.
        /// </summary>
        private void InvokeUpdate(string type, string index)
        {
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("sleep_option_popup_update"))
            {
                Singleton<ServiceManager>.GetInstance().InvokeService("sleep_option_popup_update", new Dictionary<string, string>
                {
                    { "ItemType", type },
                    { "StateIndex", index }
                });
            }
        }

        /// <summary>
        /// Fired for the MOTION_SENSOR vconf key. It rereads the value from QuickSettingControl,
        /// recomputes the position and forwards it. IndexOf yields -1 when the value is not in the
        /// list, and that -1 is what gets sent.
        /// </summary>
        private void MotionSensorChangedCB(IntPtr node, IntPtr userData)
        {
            string updateType = SleepOptionCommonDic.TypeDictionary[ItemType.SLEEPAFTER];
            sleepAfterSMDCurrentMode = QuickSettingControl.Instance.GetMotionSensorSettingValue();
            sleepAfterSMDCurrentIndex = sleepAfterSMDModeList.IndexOf(sleepAfterSMDCurrentMode);
            InvokeUpdate(updateType, sleepAfterSMDCurrentIndex.ToString());
        }

        private void OffTimerChangedCB(IntPtr node, IntPtr userData)
        {
            // Acts only without a motion sensor, because in that case sleep-after follows the
            // off-timer list; with a sensor it follows the motion-sensor list instead.
            if (supportMotionDector)
            {
                return;
            }
            string updateType = SleepOptionCommonDic.TypeDictionary[ItemType.SLEEPAFTER];
            sleepAfterNSMDCurrentMode = QuickSettingControl.Instance.GetFrameOffTimer();
            sleepAfterNSMDCurrentIndex = sleepAfterNSMDModeList.IndexOf(sleepAfterNSMDCurrentMode);
            InvokeUpdate(updateType, sleepAfterNSMDCurrentIndex.ToString());
        }

        /// <summary>
        /// Uses the same reread-and-forward steps for the sensitivity key, reported as the
        /// motion-detector item.
        /// </summary>
        private void MotionSensorSensitivityChangedCB(IntPtr node, IntPtr userData)
        {
            string updateType = SleepOptionCommonDic.TypeDictionary[ItemType.MOTION_SENSOR];
            motionDetectorCurrentMode = QuickSettingControl.Instance.GetMotionSensitivityValue();
            motionDetectorCurrentIndex = motionDetectorModeList.IndexOf(motionDetectorCurrentMode);
            InvokeUpdate(updateType, motionDetectorCurrentIndex.ToString());
        }

        /// <summary>
        /// Night-mode changes are forwarded regardless of sensor support.
        /// </summary>
        private void NightModeChangedCB(IntPtr node, IntPtr userData)
        {
            string updateType = SleepOptionCommonDic.TypeDictionary[ItemType.NIGHT_MODE];
            nightModeCurrentMode = QuickSettingControl.Instance.GetNightMode();
            nightModeCurrentIndex = nightModeModeList.IndexOf(nightModeCurrentMode);
            InvokeUpdate(updateType, nightModeCurrentIndex.ToString());
        }
    }

    internal class SettingSleepOptionElement : BPI.Element
    {
        public SettingSleepOptionElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            // The UI JSON comes from ResourceSettingSleepOption and takes no arguments from this
            // component.
            UIJson = ResourceSettingSleepOption.Data().ToString();
        }
    }
}
