/*
 * Drives the off-timer entry of the hotel settings accelerator. It shows one of two elements
 * depending on whether the off timer is active, dims them according to CompSettingEnableChecker
 * under OFF_TIMER, and on selection either pops a notice or launches org.tizen.menu. Which element
 * is current comes from the registered timer ID at construction and on every OnShow, but from the
 * OfftimerSetup mode string when a config change arrives. Config and enable listeners exist only
 * between Run and OnExit, so OnShow re-reads the state itself. Each element rebuilds its UI JSON
 * from its UI type, its dim flag and the current OfftimerTime string.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.Tv.App.CoBA.Components.Hotel;
using ComponentHotel = Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using CommonSetting = Tizen.Tv.App.CoBA.Components.Setting;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompHotelSettingOffTimer : CompSettingAcceleratorBase, IHotelConfigStrListener, IEnableListener
    {
        public static readonly string CLASS_ID = "s/hotel.setting.layer.offtimer";

        /// <summary>
        /// The numeric values are used as indexes into Elements: Off (0) selects the SET_FUNCTION
        /// element and On (1) selects the SELECTED_TIME element, so the enum order and the array
        /// order must stay matched.
        /// </summary>
        enum TimerStatus { Off, On };

        private TimerStatus currentStatus = TimerStatus.Off;

        public CompHotelSettingOffTimer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug($"CompHotelSettingOffTimer parent.InstanceID: {parent.InstanceID} parent.ID: {parent.ID} parent.ClassID: {parent.ClassID} instanceId: {instanceId} CLASS_ID: {CLASS_ID}");
            // Both elements start with the same dim state, taken from the inherited settingEnable
            // value at construction time.
            Elements = new Element[]
            {
                new OffTimerElement(this, ResourceHotelOffTimer.UIType.SET_FUNCTION, settingEnable),
                new OffTimerElement(this, ResourceHotelOffTimer.UIType.SELECTED_TIME, settingEnable)
            };

            // The constructor pulls both the current element and the enable state itself, because
            // no listener is registered until Run.
            UpdateCurrentElementViaRegisteredTimers();
            UpdateEnable();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompHotelSettingOffTimer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration happens after the base Run, and OnExit removes the same three
            // registrations, so each Run needs a matching OnExit for this object to be
            // unsubscribed.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        public override void OnShow()
        {
            base.OnShow();

            FSLogger.Debug($"Update current element via registered timers");
            // Changes made while no listener was registered are not delivered through OnChange, so
            // the status is rebuilt from the timer registry here. The item is then refreshed and
            // the enable state is pulled again.
            UpdateCurrentElementViaRegisteredTimers();
            UpdateItem();
            UpdateEnable();
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_OFF_TIMER";
        }

        public override void OnSelected(Element element)
        {
            lock (autoLock)
            {
                base.OnSelected(element);
                // Returns true only after it has shown the disabled notice. When the menu is
                // enabled, or when the checker cannot report a flag, it returns false and the menu
                // app is launched.
                if (OffTimerCommon.ShowDisableInfomation())
                { return; }

                Dictionary<string, string> param = new Dictionary<string, string>()
                {
                    { Constants.APP_EXT_CALLER_APP, DB.PACKAGE_NAME },
                    { Constants.APP_EXT_RELOCATE_BELOW, DB.PACKAGE_NAME },
                };
                // The launch request carries the caller and relocate extras, both set to this
                // package's name, plus type offtimer1.
                param.Add("type", "offtimer1");
                AppLauncher.LaunchApp("org.tizen.menu", param, false);
            }
        }

        private void RegisterUpdateHandler()
        {
            HotelConfigAdapter.GetInstance().RegisterConfigStrChanged(HotelConfigAdapter.StrKey.OfftimerSetup, this);
            HotelConfigAdapter.GetInstance().RegisterConfigStrChanged(HotelConfigAdapter.StrKey.OfftimerTime, this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.OFF_TIMER, this);
            // Pulled right after subscribing, so an enable change that happened before
            // registration is not missed.
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            HotelConfigAdapter.GetInstance().UnregisterConfigStrChanged(HotelConfigAdapter.StrKey.OfftimerSetup, this);
            HotelConfigAdapter.GetInstance().UnregisterConfigStrChanged(HotelConfigAdapter.StrKey.OfftimerTime, this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.OFF_TIMER, this);
        }

        public void OnChange(HotelConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug($"OnChange key : " + key.ToString() + " /changedValue: " + changedValue);
            // Both subscribed keys trigger the same recompute. Any other key throws, and the
            // exception goes back to whichever caller delivered the change.
            if (key.Equals(HotelConfigAdapter.StrKey.OfftimerSetup) == true ||
                key.Equals(HotelConfigAdapter.StrKey.OfftimerTime) == true)
            {
                UpdateCurrentElement();
            }
            else
            {
                throw new Exception($"Unknown key:{key}");
            }
        }

        private void UpdateCurrentElement()
        {
            lock (autoLock)
            {
                // Here the status follows the OfftimerSetup mode string, not the registered timer
                // ID used by the constructor and OnShow.
                currentStatus = CurrentTimerStatus();
                // Convert.ToInt32 turns Off into 0 and On into 1, which picks Elements[0] or
                // Elements[1], and UpdateAll then redraws.
                CurrentElement = Elements[Convert.ToInt32(currentStatus)];
                UpdateAll();
            }
        }

        private TimerStatus CurrentTimerStatus()
        {
            string mode;
            HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.OfftimerSetup, out mode);
            FSLogger.Debug("Timer Mode: " + mode);
            // Only the exact string SID_OFF means off. Any other value, including null or an empty
            // string, counts as On and selects Elements[1].
            if (mode == "SID_OFF")
            {
                return TimerStatus.Off;
            }
            else
            {
                return TimerStatus.On;
            }
        }

        public override bool WantToMaintainLastFocus()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.hotelRunningApp);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            // True only when the recorded running app is exactly org.tizen.menu, the same app
            // OnSelected launches. A null, empty or whitespace value gives false.
            if (!string.IsNullOrWhiteSpace(callerAppId) && callerAppId.Equals("org.tizen.menu"))
            {
                return true;
            }
            return false;
        }

        public override void UpdateEnable()
        {
            // The checker is asked to recompute first, so the cached flag read next reflects the
            // current state rather than an older one.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.OFF_TIMER);
            bool enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.OFF_TIMER, out enable);
            SetEnableStatus(enable);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            // A pushed enable change is applied as it arrives, without re-querying the checker or
            // checking the key.
            SetEnableStatus(changedValue);
        }

        private void UpdateCurrentElementViaRegisteredTimers()
        {
            lock (autoLock)
            {
                // Defaults to Off and switches to On only when IsTimerRegistered accepts the ID
                // stored under OfftimerId. Unlike UpdateCurrentElement this does not redraw;
                // OnShow follows it with UpdateItem.
                currentStatus = TimerStatus.Off;

                int timerId;
                HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.OfftimerId, out timerId);
                if (CommonSetting.CompSettingCommon.IsTimerRegistered(timerId))
                {
                    currentStatus = TimerStatus.On;
                }

                CurrentElement = Elements[Convert.ToInt32(currentStatus)];
            }
        }
    }
    /// <summary>
    /// Renders one visual state of the off-timer item; the parent component picks which of its two
    /// instances is current.
    /// </summary>
    internal sealed class OffTimerElement : SettingAcceleratorElementBase
    {
        private readonly ResourceHotelOffTimer.UIType uiType;
        /// <summary>
        /// flagDim holds the inverse of the enable state passed in or last applied.
        /// </summary>
        private bool flagDim = false;

        public OffTimerElement(Entity parent, ResourceHotelOffTimer.UIType type, bool enable) : base(parent)
        {
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            string currentTime;
            // The time string is read fresh on each update, so a changed OfftimerTime appears
            // after the next Update.
            HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.OfftimerTime, out currentTime);
            UIJson = ResourceHotelOffTimer.GetUIResources(uiType, flagDim, currentTime);
        }

        public override void UpdateEnable(bool enable)
        {
            // Skips the rebuild when nothing changes: enable true with flagDim false, or enable
            // false with flagDim true, returns at once. Only a real change rereads the time and
            // rebuilds UIJson.
            if (enable == !flagDim)
            {
                return;
            }
            flagDim = !enable;

            string currentTime;
            HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.OfftimerTime, out currentTime);
            UIJson = ResourceHotelOffTimer.GetUIResources(uiType, flagDim, currentTime);
        }
    }
    public sealed class OffTimerCommon
    {
        public OffTimerCommon()
        {
        }
        /// <summary>
        /// Returns true only when the menu is reported disabled and the notice has been shown. It
        /// returns false when the menu is enabled, or when FlagMenuEnable fails, after logging the
        /// failure.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool flag;
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.OFF_TIMER, out flag))
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flag)
            {
                return false;
            }

            // The notice has a single OK button with no action attached.
            List<Button> buttons = new List<Button>()
            {
                new Button(ResourceSetting.Text(ResourceSetting.TextType.SETTING_COMMON_OK), null)
            };
            MessageBox msg = new MessageBox(ResourceHotel.Text(ResourceHotel.TextType.SETTING_MENU_CABLE_SELECTION_NOTCONNECTED), ResourceSetting.Text(ResourceSetting.TextType.SETTING_COMMON_POP_GUIDE), buttons, 0, DimType.Dim_9);
            msg.Show();
            return true;
        }
    }
}
