/*
 * Keeps one shared auto-tune time value and an instant-on entry flag, and updates them from
 * power-state changes, TV_RUNNING_MODE config changes and tile focus changes. The value starts at
 * FIRST_AUTO_TUNE_TIME. It switches to DEFAULT_AUTO_TUNE_TIME when focus moves to a different
 * tile, when the launcher parameters contain smarthub_key, or on an instant-power wakeup. Only a
 * non-On power state with HSPLIT_STATE 1 puts it back to the first value. Callers read the state
 * through the getters and report focus through UpdateAutoTuneTime.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using static Tizen.TV.Service.CoBA.Common.FSPowerManager;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.ViewPlugin
{
    public class AutoTuneTimeManager : Singleton<AutoTuneTimeManager>, FSPowerManager.IListener, IConfigIntListener
    {
        private static readonly uint FIRST_AUTO_TUNE_TIME = 15000;
        private static readonly uint DEFAULT_AUTO_TUNE_TIME = 60000;

        /// <summary>
        /// Starts at the first value, so GetAutoTuneTime returns 15000 until one of the
        /// default-setting events happens.
        /// </summary>
        private uint autoTuneTime = FIRST_AUTO_TUNE_TIME;
        private FSPowerManager powerManager = null;
        /// <summary>
        /// Holds the last tile ID focused while power was On. Null means no tile is recorded yet,
        /// so UpdateAutoTuneTime does not treat the next focus as a change.
        /// </summary>
        private string previousFocusedId = null;
        /// <summary>
        /// Set only on power-On with HSPLIT_STATE 1 and TV_RUNNING_MODE 1, and cleared only when
        /// TV_RUNNING_MODE changes to 0.
        /// </summary>
        private bool firstEntryInstantOn = false;

        private AutoTuneTimeManager()
        {
            // The power manager is created and given this listener inside the task, not directly
            // here. So powerManager can still be null when focus events arrive, and FocusChanged
            // checks for that.
            FSParallelThread.Task(o =>
            {
                powerManager = new FSPowerManager();
                powerManager.SetListener(this);
                return null;
            }, null, false, 5000);
            CurrentState.FocusChanged += FocusChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TV_RUNNING_MODE, this);
        }

        ~AutoTuneTimeManager()
        {
            if (null != powerManager)
            {
                powerManager.RemoveListener(this);
                powerManager = null;
            }
            CurrentState.FocusChanged -= FocusChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TV_RUNNING_MODE, this);
        }

        public uint GetAutoTuneTime()
        {
            return autoTuneTime;
        }

        public bool IsDefaultAutoTuneTime()
        {
            return autoTuneTime == DEFAULT_AUTO_TUNE_TIME;
        }

        public bool IsFirstAutoTuneTime()
        {
            return autoTuneTime == FIRST_AUTO_TUNE_TIME;
        }

        public bool IsFirstEntryByInstantOn()
        {
            return firstEntryInstantOn;
        }

        public void UpdateAutoTuneTime(string focusedTileID)
        {
            if (string.IsNullOrEmpty(focusedTileID))
            {
                FSLogger.Error("focusedTileID is empty");
                return;
            }

            // Example: with previousFocusedId "A" and focusedTileID "B", this sets 60000 and
            // returns. The same ID "A" falls through to the launcher check instead. When no
            // previous ID is recorded, this step is skipped.
            if (!string.IsNullOrEmpty(previousFocusedId) && !previousFocusedId.Equals(focusedTileID))
            {
                SetToDefaultTime();
                return;
            }

            var launcher_param = Vdb.GetInstance().Data(Vdb.StringKey.LAUNCHER_PARAMETERS);
            // A null parameter string counts as not containing the key. If neither condition
            // holds, autoTuneTime keeps its current value.
            if (launcher_param?.Contains("smarthub_key") ?? false)
            {
                SetToDefaultTime();
                return;
            }
        }

        public void SetToDefaultTime()
        {
            FSLogger.DebugC("Set DEFAULT_AUTO_TUNE_TIME");
            autoTuneTime = DEFAULT_AUTO_TUNE_TIME;
        }

        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HSPLIT_STATE, out int hsplitState);
            FSLogger.DebugC("[%s1 -> %s2] autoStart: %d1", previous.GetEnumName(), current.GetEnumName(), hsplitState);

            switch (current)
            {
            case State.On:
                PowerWakeupReason wakeupReason = Deviced.DevicePowerGetWakeupReason();
                FSLogger.DebugC("[%s1 -> %s2] wakeupReason: %s3", previous.GetEnumName(), current.GetEnumName(), wakeupReason.GetEnumName());

                if (wakeupReason == PowerWakeupReason.INSTANT_POWER)
                {
                    SetToDefaultTime();
                }

                // This check runs whether or not the wakeup was instant-power.
                if (hsplitState == 1)
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TV_RUNNING_MODE, out int value);
                    if (1 == value)
                    {
                        FSLogger.InfoC("Set firstEntryInstantOn true");
                        firstEntryInstantOn = true;
                    }
                }
                break;

            // Every state other than On lands here. With HSPLIT_STATE 1 it restores the first
            // value and forgets the previous focus, so the next power-On starts with no recorded
            // tile.
            default:
                if (hsplitState == 1)
                {
                    FSLogger.DebugC("Set FIRST_AUTO_TUNE_TIME");
                    autoTuneTime = FIRST_AUTO_TUNE_TIME;
                    previousFocusedId = null;
                    TvWindowView.GetInstance().AsynchronousPlayerUpdate(false);
                }
                break;
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            if (key == FSConfigAdapter.IntKey.TV_RUNNING_MODE)
            {
                // Only a change to 0 is handled; other values and other keys are ignored.
                if (changedValue == 0)
                {
                    if (firstEntryInstantOn)
                    {
                        FSLogger.InfoC("Set firstEntryInstantOn false");
                        firstEntryInstantOn = false;
                    }
                    TvWindowView.GetInstance().AsynchronousPlayerUpdate(false);
                }
            }
        }

        private void FocusChanged()
        {
            string focusedTileID = CurrentState.FocusedTile?.ID;
            // Focus is recorded only while power is On, so focus changes in other states do not
            // count as a move in UpdateAutoTuneTime.
            if (!string.IsNullOrEmpty(focusedTileID) && ((null != powerManager) && (powerManager.PowerState() == State.On)))
            {
                previousFocusedId = focusedTileID;
            }
        }
    }
}
