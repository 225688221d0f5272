/*
 * Holds one sleep-timer preset entry and builds its UI JSON either from the preset type or from a
 * count of minutes left, dimmed when the entry is disabled.
 */
using System;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	internal sealed class SleepTimerElement : SettingAcceleratorElementBase
	{
		private ResourceSleepTimer.UIType defaultUiType;
		private const int INVALID_TIME = -1;
		/// <summary>
		/// INVALID_TIME means the preset label is shown; any other value is the minute count last
		/// passed to SetCustomData.
		/// </summary>
		private int remainTime = -1;
		private Boolean flagDim = false;

		public SleepTimerElement(Entity parent, ResourceSleepTimer.UIType uiType) : base(parent)
		{
			defaultUiType = uiType;
		}

		public override void Update()
		{
			FSLogger.DebugC($"Update defaultUiType: {FSLogger.GetEnumName(defaultUiType)} remainTime: {remainTime}");
			// Rebuilding the JSON here picks up a changed flagDim, because UpdateEnable only
			// records that flag.
			if (remainTime == INVALID_TIME) {
				SetDefaultData();
			} else {
				SetCustomData(remainTime);
			}

			base.Update();
		}

		public void SetDefaultData()
		{
			FSLogger.DebugC($"SetDefaultData defaultUiType: {FSLogger.GetEnumName(defaultUiType)}, remainTime: {remainTime}");
			remainTime = INVALID_TIME;
			UIJson = ResourceSleepTimer.Data(defaultUiType, flagDim);
		}

		public void SetCustomData(int remainTime)
		{
			FSLogger.DebugC($"SetCustomData defaultUiType: {FSLogger.GetEnumName(defaultUiType)}, remainTime: {remainTime}");
			this.remainTime = remainTime;
			UIJson = ResourceSleepTimer.Data(remainTime, flagDim);
		}

		public override void UpdateEnable(bool enable)
		{
			// Takes effect only at the next SetDefaultData, SetCustomData or Update call.
			flagDim = !enable;
		}
	}
}
