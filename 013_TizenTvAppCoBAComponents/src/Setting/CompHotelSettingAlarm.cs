/*
 * Shows a hotel settings item that switches a wake-up alarm on or off, keeping the state in the
 * TV_ONTIMER_MODE config value. Selecting the item flips that value, resets the on-timer count and
 * writes the setup string. The first toggle also starts a 5-second timer. OnTimer waits until 5
 * seconds have passed since the last toggle, then removes the TV on-timer whose id was stored
 * earlier. If the alarm ended On, it registers a new one-shot timer at the configured OntimerTime.
 * While the component runs, config changes made elsewhere arrive through OnChange and re-select
 * the matching element.
 */
using System;
using System.Globalization;
using Tizen.TV.Application.Utility;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;

using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /**
     * Settings - Alarm
     */
    public sealed class CompHotelSettingAlarm : CompSettingAcceleratorBase, IConfigIntListener, ITimer
    {
        /// <summary>
        /// Off and On convert to 0 and 1, and those numbers index Elements, so the AlarmOff element
        /// must stay first and AlarmOn second.
        /// </summary>
        enum AlarmStatus{ Off, On }

        private AlarmStatus currentStatus;
        /// <summary>
        /// Passed to the base constructor as the class id of this component.
        /// </summary>
        public static readonly string CLASS_ID = "s/hotel.setting.layer.alarm";
        /// <summary>
        /// Created on the first toggle of a pending cycle, with this instance as its handler.
        /// </summary>
        private CSTimer delayResetTVTimer = null;
        /// <summary>
        /// Set on every toggle; OnTimer does nothing until 5 seconds after it, so rapid toggles
        /// lead to a single TV timer update.
        /// </summary>
        private DateTime lastToggle;
        /// <summary>
        /// Null means no deferred update is pending; true or false holds the result of the last
        /// toggle for OnTimer to act on.
        /// </summary>
        private bool? isON;

        public CompHotelSettingAlarm(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            this.isON = null;
            this.Elements = new Element[]
            {
                    new AlarmElement(this, ResourceHotelAlarm.UIType.AlarmOff, settingEnable),
                    new AlarmElement(this, ResourceHotelAlarm.UIType.AlarmOn, settingEnable),
            };

            // Initial focus follows the stored mode: 0 selects the AlarmOff element, and any other
            // value selects AlarmOn.
            currentStatus = CurrentAlarmStatusStatus();
            this.CurrentElement = Elements[Convert.ToInt32(currentStatus)];
        }

        ~CompHotelSettingAlarm()
        {
        }

        /// <summary>
        /// Factory that returns a new instance for the given parent and instance id.
        /// </summary>
        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompHotelSettingAlarm(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Listens for TV_ONTIMER_MODE changes only while running; OnExit removes the same
            // listener.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_ALARM";
        }

        /// <summary>
        /// Update enable.
        /// </summary>
        public override void UpdateEnable()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CALLER_APP_ID_IS_SETTING, out var enableAcceleratorSetting);
            // The item is disabled when CALLER_APP_ID_IS_SETTING is true and enabled otherwise.
            SetEnableStatus(!enableAcceleratorSetting);
        }

        public override void OnSelected(Element element)
        {
            lock (autoLock)
            {
                base.OnSelected(element);

                // When ShowDisableInfomation returns true, the selection ends here and the alarm
                // state is unchanged.
                if (AlarmCommon.ShowDisableInfomation())
                {
                    return;
                }

                // Reading the current time acts as a guard: if it throws, the clock-mode page of
                // org.tizen.menu is opened, time stays empty and no toggle happens.
                var time = String.Empty;
                try
                {
                    time = TimeUtil.CurrentTime.ToString();
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Exception: " + e.Message);
                    var parameters = new global::System.Collections.Generic.Dictionary<string, string>()
                    {
                        { Constants.APP_EXT_CALLER_APP, DB.PACKAGE_NAME },
                        { Constants.APP_EXT_RELOCATE_BELOW, DB.PACKAGE_NAME },
                    };
                    parameters.Add("menuitem", "clockmode");
                    AppLauncher.LaunchApp("org.tizen.menu", parameters, false);
                }

                if (!string.IsNullOrWhiteSpace(time))
                {
                    ToggleCurrentElement();
                    // The event log entry is written only when the toggle switched the alarm On;
                    // logging failures are caught and logged.
                    if (currentStatus.Equals(AlarmStatus.On))
                    {
                        try
                        {
                            Logger.AddEventLogSync("21_htv_hotelapp", "ALARM_QUICKSETTING", "EV003", "{alarm=y}");
                        }
                        catch (LoggerException le)
                        {
                            FSLogger.Debug("ErrorCode: " + le.ErrorCode.ToString());
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                    }
                }
            }
        }

        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TV_ONTIMER_MODE, this);
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TV_ONTIMER_MODE, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int iChangedValue)
        {
            FSLogger.Debug($"OnChange key : {key} /changedValue: {iChangedValue}");

            // TV_ONTIMER_MODE is the only key registered, so any other key is treated as an error
            // and throws.
            if (FSConfigAdapter.IntKey.TV_ONTIMER_MODE == key)
            {
                UpdateCurrentElement();
            }
            else
            {
                throw new Exception($"Unknown key:{key}");
            }
        }

        private void ToggleCurrentElement()
        {
            lock (autoLock)
            {
                // ToggleAlarmOnOff writes the new state to config and returns it; its value 0 or 1
                // selects the element to focus.
                this.CurrentElement = Elements[Convert.ToInt32(ToggleAlarmOnOff())];
                UpdateItem();
            }
        }

        private void UpdateCurrentElement()
        {
            lock (autoLock)
            {
                // Reads the config again instead of using the cached status, because the change
                // may have come from outside this component.
                currentStatus = CurrentAlarmStatusStatus();
                this.CurrentElement = Elements[Convert.ToInt32(currentStatus)];
                UpdateAll();
            }
        }

        private AlarmStatus CurrentAlarmStatusStatus()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TV_ONTIMER_MODE, out var alarmMode);
            FSLogger.Debug($"AlarmMode: {alarmMode}");
            // Only 0 counts as Off; for example, a stored mode of 1 or 2 both give On.
            if (alarmMode == (int)AlarmStatus.Off)
            {
                return AlarmStatus.Off;
            }
            else
            {
                return AlarmStatus.On;
            }
        }

        private AlarmStatus ToggleAlarmOnOff()
        {
            FSLogger.Debug("ToggleAlarmOnOff");
            lastToggle = DateTime.Now;
            // A timer starts only when no update is pending; later toggles inside the window just
            // move lastToggle and change isON.
            if (!isON.HasValue) //First time to set Timer
            {
                FSLogger.Debug("Timer has been set.");
                // Ticks every 5000 ms; OnTimer returns true to wait for the next tick and false
                // once the update is finished or there is nothing to do.
                delayResetTVTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(5000);
                delayResetTVTimer.SetHandler(this);
                delayResetTVTimer.Start();
            }

            // The new state comes from the stored mode, not from the cached field, so a change
            // made elsewhere is respected.
            currentStatus = CurrentAlarmStatusStatus();
            if (currentStatus == AlarmStatus.Off)
            {
                currentStatus = AlarmStatus.On;
                isON = true;
                // The count is reset to 0 in both branches; only the setup string differs.
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.TV_ONTIMER_COUNT, 0);
                HotelConfigAdapter.GetInstance().SetConfigStr(HotelConfigAdapter.StrKey.OntimerSetup, "SID_ONCE");
            }
            else
            {
                currentStatus = AlarmStatus.Off;
                isON = false;
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.TV_ONTIMER_COUNT, 0);
                HotelConfigAdapter.GetInstance().SetConfigStr(HotelConfigAdapter.StrKey.OntimerSetup, "SID_OFF");
            }
            
            FSLogger.Debug($"Set ToggleAlarmOnOff: {currentStatus}");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.TV_ONTIMER_MODE, Convert.ToInt32(currentStatus));
            return currentStatus;
        }

        public bool OnTimer()
        {
            if(!isON.HasValue)
            {
                FSLogger.Debug("isON is null");
                return false;
            }
            // Example: a toggle at 10:00:03 and a tick at 10:00:05 give 10:00:08 > 10:00:05, so it
            // waits; the tick at 10:00:10 goes on.
            if (lastToggle.AddSeconds(5) > DateTime.Now)
            {
                FSLogger.Debug($"Wait till next tick to update TVTimer.");
                return true;
            }

            FSLogger.Debug($"Now update TVTimer.");

            #region Legacy API
            // Id saved when the previous timer was registered, used to find that timer and remove
            // it.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DAEMON_ONTIMER_ID, out int timerId);

            using (new CheckDeadlock($"ToggleAlarmOnOff {nameof(TVTimer)}.Unregister"))
            {
                try
                {
                    var regTimers = TVTimerControl.GetRegisteredTimers();
                    if (regTimers == null || regTimers.Count <= 0)
                    {
                        FSLogger.Debug($"GetRegisteredTimers is empty");
                    }
                    else
                    {
                        // Unregisters every registered timer whose id matches; any exception is
                        // logged and the method continues.
                        for (var index = 0; index < regTimers.Count; index++)
                        {
                            FSLogger.Debug($"GetRegisteredTimers items: {regTimers[index].Id}");
                            if (regTimers[index].Id == timerId)
                            {
                                FSLogger.Debug($"GetRegisteredTimers matched item: {regTimers[index].Id}");
                                regTimers[index].Unregister();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(new Exception(e.Message)); 
                }
            }
            // When the alarm ended Off, removing the old timer is all that is needed; the pending
            // flag is cleared and the timer stops.
            if (isON.HasValue && !isON.Value)
            {
                isON = null;
                return false;
            }

            try
            {
                HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.OntimerTime, out string onTimer);
                FSLogger.Debug($"OntimerTime: {onTimer} {TimeUtil.CurrentTime}");
                // OntimerTime is expected as "HH:MM". Without a colon, timeValues[1] throws, and a
                // null value throws as well; both go to the outer catch, which opens the clock
                // menu. A part that fails to parse becomes 0.
                var timeValues = onTimer.Split(':');
                int.TryParse(timeValues[0], NumberStyles.Any, CultureInfo.InvariantCulture, out int hours);
                int.TryParse(timeValues[1], NumberStyles.Any, CultureInfo.InvariantCulture, out int minutes);
                var offset = new TimeSpan(hours, minutes, 0);
                var todayWithTime = TimeUtil.CurrentTime.Date + offset;

                FSLogger.Debug($"Before todayWithTime: {todayWithTime} {todayWithTime}");
                // Example: at 22:30 a setting of "07:15" has already passed today, so the alarm
                // moves to 07:15 tomorrow; "23:00" stays today. An exactly equal time also moves
                // to the next day.
                if(DateTime.Compare(TimeUtil.CurrentTime, todayWithTime) >= 0)
				{
                    todayWithTime = todayWithTime.AddDays(1);
				}
                FSLogger.Debug($"After todayWithTime: {todayWithTime} {todayWithTime}");

                using (new CheckDeadlock($"ToggleAlarmOnOff {nameof(TVTimer)}.Register"))
                {
                    try
                    {
                        //set Alarm timer
                        FSLogger.Debug("~~~~ Start TVTimer(TVTimerType.OnTimer, todayWithTime, WeekFlag.Once, 1) ~~~~");
                        // Builds a one-shot on-timer for the computed date and time.
                        var renewTimer = new TVTimer(TVTimerType.OnTimer, todayWithTime, WeekFlag.Once, 1);
                        FSLogger.Debug("~~~~ End TVTimer(TVTimerType.OnTimer, todayWithTime, WeekFlag.Once, 1) ~~~~");
                        FSLogger.Debug("~~~~ Start renewTimer.Register() ~~~~");
                        var ret = renewTimer.Register();
                        FSLogger.Debug("~~~~ End renewTimer.Register() ~~~~");

                        FSLogger.Debug($"Return from TVtimer: {ret}");
                        FSLogger.Debug($"renewTimer.Id: {renewTimer.Id}");
                        // Stored so the next update can find this timer and unregister it.
                        FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DAEMON_ONTIMER_ID, renewTimer.Id);
                        FSLogger.Debug("~~~~ Start renewTimer.Dispose() ~~~~");
                        // Disposed only after its id has been read and saved.
                        renewTimer.Dispose();
                        FSLogger.Debug("~~~~ End renewTimer.Dispose() ~~~~");

                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(new Exception(e.Message)); 
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception: " + e.Message);
                var parameters = new global::System.Collections.Generic.Dictionary<string, string>()
                {
                    { Constants.APP_EXT_CALLER_APP, DB.PACKAGE_NAME },
                    { Constants.APP_EXT_RELOCATE_BELOW, DB.PACKAGE_NAME },
                };
                parameters.Add("menuitem", "clockmode");
                AppLauncher.LaunchApp("org.tizen.menu", parameters, false);
            }
            #endregion
            // Clears the pending flag so the next toggle starts a new 5-second timer.
            isON = null;
            return false;
        }

        public override bool WantToMaintainLastFocus()
        {
            // The caller app id is only read and logged; the method returns true in every case.
            var str = Singleton<Core.Vdb>.GetInstance().Data(Core.Vdb.StringKey.CALLER_APP_ID);
            FSLogger.Debug("CallerAppId: " + str);
            return true;
        }
    }
}
