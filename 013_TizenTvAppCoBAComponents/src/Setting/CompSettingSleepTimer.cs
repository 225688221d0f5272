/*
 * Drives a sleep-timer setting entry that steps through off, 30, 60, 120 and 180 minutes on each
 * selection, and shows either the preset label or the minutes still left. Two persisted config
 * values carry the state: STORAGE_ST_SAVE_TIME holds the chosen preset's enum index, and
 * STORAGE_ST_REMAIN_TIME holds the remaining minutes as a string. Selection writes both values.
 * The change listeners read them back into the sleepTimerType, sleepTime and remainSleepTime
 * fields and refresh the current SleepTimerElement. Run registers the remaining-time and enable
 * listeners, the save-time listener is registered only while the entry is unfocused, and OnExit
 * drops both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public sealed class CompSettingSleepTimer : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener, IEnableListener
	{
		public static readonly string CLASS_ID = "s/setting.layer.sleeptimer";
		/// <summary>
		/// Ordinals 0-4 are also indexes into Elements and the value stored under
		/// STORAGE_ST_SAVE_TIME; TimerMax only bounds the cycle in ToggleSleepTimerType.
		/// </summary>
		private enum SleepTimerType {
			TimerOff, Timer30Min, Timer60Min, Timer120Min, Timer180Min, TimerMax 		} 
		
		private SleepTimerType sleepTimerType = SleepTimerType.TimerOff;
		/// <summary>
		/// Minutes left as last read from config; while a countdown runs it differs from sleepTime.
		/// </summary>
		private int remainSleepTime = 0;
		/// <summary>
		/// Full minutes of the current preset, used to tell an untouched preset from a countdown in
		/// progress.
		/// </summary>
		private int sleepTime = 0;
		private Dictionary<SleepTimerType, int> sleepTimeData = new Dictionary<SleepTimerType, int>();
		/// <summary>
		/// Tracks whether the save-time listener is registered, so focus changes never register or
		/// unregister it twice.
		/// </summary>
		private Boolean flagRegisterSaveTime = false;

		public CompSettingSleepTimer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
			InitializeSleepTimeData();

			// Element order must match the SleepTimerType ordinals, because elements are picked by
			// Convert.ToInt32 of the type.
			Elements = new Element[] {
				new SleepTimerElement(this, ResourceSleepTimer.UIType.TimerOff),
				new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer30Min),
				new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer60Min),
				new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer120Min),
				new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer180Min)
			};

			sleepTimerType = CurrentSleepTimerType();
			CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
		}

		~CompSettingSleepTimer()
		{
		}

		public override void OnExit()
		{
			base.OnExit();
			UnregisterUpdateHandler();
			// The save-time listener may still be registered from the last unfocus, so it is
			// dropped here along with the others.
			UnregisterUpdateHandler(true);
		}

		public new static Component Alloc(Component parent, string instanceId)
		{
			return new CompSettingSleepTimer(parent, instanceId);
		}

		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);
			UpdateCurrentItemInformation();

			RegisterUpdateHandler();
		}

		public override void UpdateByOnShow()
		{
			FSLogger.Debug("UpdateByOnShow");
			base.UpdateByOnShow();
			UpdateSubMenu();
			UpdateCurrentItemInformation();
		}

		private void UpdateSubMenu()
		{
			foreach (var ele in Elements) {
				if (ele.Menu == null) {
					continue;
				}

				foreach (var sub in ele.Menu) {
					sub.Update();
				}
			}
		}

		public override bool WantToMaintainLastFocus()
		{
			return CheckMenuReturnType("offtimer");
		}

		public override string VoiceSelectCommandSid()
		{
			return "SID_SLEEP_TIMER";
		}

		private void UpdateCurrentItemInformation()
		{
			// In standby the stored values are not read, and the item keeps its last state.
			if (IsStandByMode()) {
				FSLogger.DebugC("Skip update stand by powerstate");
			} else {
				InitializeSleepRemainTime(CurrentSleepTimerType());
				UpdateEnable();
			}
		}

		public override void OnFocused(Element element)
		{
			base.OnFocused(element);
			// Save-time changes are only listened to while unfocused; during focus, OnSelected
			// writes that key itself.
			UnregisterUpdateHandler(true);
		}

		public override void OnUnfocused(Element element)
		{
			base.OnUnfocused(element);
			RegisterUpdateHandler(true);
		}

		public override void OnSelected(Element element)
		{
			base.OnSelected(element);

			if (!settingEnable) {
				CompSettingCommon.ShowDisableMessage();
			} else {
				sleepTimerType = CurrentSleepTimerType();
				FSLogger.DebugC($"remainSleepTime: {remainSleepTime} /sleepTimerType: {FSLogger.GetEnumName(sleepTimerType)}");
				
				// A preset whose minutes differ from the time left means a countdown is running,
				// so selection turns the timer off; otherwise it advances. Example: 60Min with 60
				// left goes to 120Min, 60Min with 42 left goes to TimerOff, and TimerOff with 0
				// left goes to 30Min.
				if (sleepTimeData.ContainsKey(sleepTimerType) && sleepTimeData[sleepTimerType] != remainSleepTime ) {
					sleepTimerType = ToggleSleepTimerType(true);
				} else {
					sleepTimerType = ToggleSleepTimerType(false);
				}
			
				CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
				((SleepTimerElement)CurrentElement).SetDefaultData();

				UpdateItem();
				KPIManager.SendSelect(this);
			}
		}

		public override string AcceleratorInfo()
		{
			switch(sleepTimerType) {
				case SleepTimerType.TimerOff:
					return "ST_Off";
				case SleepTimerType.Timer30Min:
					return "ST_30";
				case SleepTimerType.Timer60Min:
					return "ST_60";
				case SleepTimerType.Timer120Min:
					return "ST_120";
				case SleepTimerType.Timer180Min:
					return "ST_180";
				default:
					FSLogger.ErrorC($"Wrong Type: {FSLogger.GetEnumName(sleepTimerType)}");
					// Fallback code for any type outside the five presets.
					return "n";
			}
		}

		private void InitializeSleepTimeData()
		{
			sleepTimeData.Add(SleepTimerType.TimerOff, 0);
			sleepTimeData.Add(SleepTimerType.Timer30Min, 30);
			sleepTimeData.Add(SleepTimerType.Timer60Min, 60);
			sleepTimeData.Add(SleepTimerType.Timer120Min, 120);
			sleepTimeData.Add(SleepTimerType.Timer180Min, 180);
		}

		private void InitializeSleepRemainTime(SleepTimerType sleepTimerType)
		{
			FSConfigAdapter.GetInstance().GetConfigStr
				(FSConfigAdapter.StrKey.STORAGE_ST_REMAIN_TIME, out string remainTime);
			FSLogger.DebugC($"remainTime: {remainTime}, sleepTimerType: {FSLogger.GetEnumName(sleepTimerType)}");
			
			// A running countdown on a preset other than off is shown as custom minutes on the
			// current element. Otherwise the preset's own element and label are used. Example:
			// Timer120Min with a stored "75" shows 75.
			if (sleepTimerType != SleepTimerType.TimerOff && sleepTimeData.ContainsKey(sleepTimerType) && sleepTimeData[sleepTimerType] != int.Parse(remainTime, NumberStyles.Any, CultureInfo.InvariantCulture)) {
				remainSleepTime = int.Parse(remainTime, NumberStyles.Any, CultureInfo.InvariantCulture);
				FSLogger.DebugC($"SetCustomData: {remainSleepTime}");
				((SleepTimerElement)CurrentElement).SetCustomData(remainSleepTime);
			} else {
				CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
				((SleepTimerElement)CurrentElement).SetDefaultData();
			}
		}

		private SleepTimerType CurrentSleepTimerType()
		{
			// Besides returning the stored preset, this sets the sleepTimerType and sleepTime
			// fields, which OnSleepRemainTimeChanged later compares against.
			FSConfigAdapter.GetInstance().GetConfigInt
				(FSConfigAdapter.IntKey.STORAGE_ST_SAVE_TIME, out int key);
			// The stored int is cast without a range check; a value outside 0-4 makes the
			// dictionary lookup below throw KeyNotFoundException.
			sleepTimerType = (SleepTimerType)key;
			FSLogger.DebugC($"KEY_SLEEPTIMER_SAVETIME: {key} /sleepTimerType: {FSLogger.GetEnumName(sleepTimerType)}");
			
			sleepTime = sleepTimeData[sleepTimerType];
			FSLogger.DebugC($"sleepTime: {sleepTime}");
			return sleepTimerType;
		}

		private SleepTimerType ToggleSleepTimerType(bool toggleToOff)
		{
			// num stays 0 when toggling to off, which maps to TimerOff and 0 minutes.
			int num = 0;
			remainSleepTime = 0;
			
			if (!toggleToOff) {
				sleepTimerType = CurrentSleepTimerType();
				// Advances one preset and wraps around: Timer180Min is 4, 4 + 1 = 5, and 5 % 5 = 0
				// gives TimerOff.
				num = (Convert.ToInt32(sleepTimerType) + 1) % Convert.ToInt32(SleepTimerType.TimerMax);
			}
			
			if (sleepTimeData.ContainsKey((SleepTimerType)num)) {
				remainSleepTime = sleepTimeData[(SleepTimerType)num];
				FSLogger.DebugC($"remainSleepTime: {remainSleepTime}");
			}
			// sleepTime gets the new preset's full minutes, so a later remaining-time value equal
			// to it keeps the preset label.
			sleepTime = remainSleepTime;

			// Both keys are written, so the preset index and its full minute count stay consistent
			// for any listener.
			FSConfigAdapter.GetInstance().SetConfigInt
				(FSConfigAdapter.IntKey.STORAGE_ST_SAVE_TIME, num);
			FSConfigAdapter.GetInstance().SetConfigStr
				(FSConfigAdapter.StrKey.STORAGE_ST_REMAIN_TIME, remainSleepTime.ToString());
			
			FSLogger.DebugC($"toggleToOff: {(toggleToOff ? "T" : "F")} /Set sleep timer: {num}");
			return (SleepTimerType)num;
		}

		private void RegisterUpdateHandler(bool unfocusRegister = false)
		{
			if (unfocusRegister) {
				// This flag check applies only to the save-time listener; the other branch
				// registers on every call.
				if (!flagRegisterSaveTime) {
					FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.STORAGE_ST_SAVE_TIME, this);
					flagRegisterSaveTime = true;
				}
			} else {
				FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.STORAGE_ST_REMAIN_TIME, this);
				Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SLEEP_TIMER, this);
				// Reads the enable state right after subscribing, so the item reflects it without
				// waiting for a change event.
				UpdateEnable();
			}
		}

		private void UnregisterUpdateHandler(bool unfocusRegister = false)
		{
			if (unfocusRegister) {
				if (flagRegisterSaveTime) {
					FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.STORAGE_ST_SAVE_TIME, this);
					flagRegisterSaveTime = false;
				}
			} else {
				FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.STORAGE_ST_REMAIN_TIME, this);
				Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SLEEP_TIMER, this);
			}
		}

		public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.STORAGE_ST_SAVE_TIME:
                    OnSleepSaveTimeChanged(key, changedValue);
                    return;
                default:
                    // The int-side listener is registered only for STORAGE_ST_SAVE_TIME, so any
                    // other key throws.
                    throw new Exception($"Unknown key:{key}");
            }
        }

		public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.STORAGE_ST_REMAIN_TIME:
                    OnSleepRemainTimeChanged(key, changedValue);
                    return;
                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }

		private void OnSleepSaveTimeChanged(FSConfigAdapter.IntKey key, int changedValue)
		{
			FSLogger.DebugC($"OnSleepSaveTimeChanged key : {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
			sleepTimerType = CurrentSleepTimerType();
			CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
			InitializeSleepRemainTime(sleepTimerType);
			UpdateAll();
		}

		private void OnSleepRemainTimeChanged(FSConfigAdapter.StrKey key, string changedValue)
		{
			remainSleepTime = int.Parse(changedValue, NumberStyles.Any, CultureInfo.InvariantCulture);
			FSLogger.DebugC($"remainSleepTime: {remainSleepTime} /sleepTime: {sleepTime}");
			
			// Zero minutes means the timer ended or was switched off, so the item is reset to the
			// TimerOff element and its label.
			if (remainSleepTime == 0) {
				InitializeSleepRemainTime(SleepTimerType.TimerOff);
				UpdateItem();
			} else {
				// When the time left equals the preset's full minutes, the preset label stays.
				// Otherwise the minutes left are shown: for example, sleepTime 60 with 42 left
				// shows 42.
				if (remainSleepTime == sleepTime) {
					((SleepTimerElement)CurrentElement).SetDefaultData();
				} else {
					FSLogger.DebugC($"SetCustomData: {remainSleepTime}");
					((SleepTimerElement)CurrentElement).SetCustomData(remainSleepTime);
				}
				UpdateItem();
			}
		}

		public override void UpdateEnable()
		{
			// The checker's cache is refreshed first, so the flag read next reflects the current
			// state.
			Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SLEEP_TIMER);
			Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SLEEP_TIMER, out bool flag);
			SetEnableStatus(flag);
		}

		public void OnChange(string key, bool changedValue)
		{
			FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");
			SetEnableStatus(changedValue);
		}
	}
}
