/*
 * Presents picture-in-picture as a two-state setting tile driven by the PIP_ON_OFF integer config
 * value: Elements[0] is the Off tile and Elements[1] the On tile. Selecting the tile writes the
 * opposite value and picks the matching tile again. Config, picture-mode, source-info and enable
 * events all end in UpdateCurrentElement or SetEnableStatus. UpdateCurrentElement throttles
 * refreshes with a library timer: the first event refreshes at once, later events in the window
 * only mark a pending update, and OnTimer runs one trailing refresh. Run must create the timer
 * before such events arrive.
 */
using System;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Avoc;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Setting PIP class
    /// </summary>
    public sealed class CompSettingPip : CompSettingAcceleratorBase,
        IConfigIntListener, IEnableListener, ITvsSignalListener, ITimer
    {
        public static readonly string CLASS_ID = "s/setting.layer.pip";
        /// <summary>
        /// Delay given to the library timer; any events arriving within it collapse into one
        /// trailing refresh in OnTimer.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;

        /// <summary>
        /// The numeric values double as indexes into Elements, so Off = 0 and On = 1 must match the
        /// order in which the PipElement tiles are built.
        /// </summary>
        private enum PipOnOff
        {
            /// <summary>
            /// Pip Off case
            /// </summary>
            Off = 0,

            /// <summary>
            /// Pip On case
            /// </summary>
            On
        }

        /// <summary>
        /// Created in Run and started or restarted by UpdateCurrentElement, so that method needs
        /// Run to have happened first.
        /// </summary>
        private CSTimer updateTimer = null;
        /// <summary>
        /// True from an immediate refresh until OnTimer fires; while it is set, further events are
        /// deferred rather than refreshed at once.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when an event arrives during the timer window, telling OnTimer to run one more
        /// UpdateAsync.
        /// </summary>
        private bool updateRequested = false;

        // constructor
        public CompSettingPip(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Without a cache the tiles are built and the state is read here; with a cache both
            // wait until UpdateByOnShow.
            if (useCache == false)
            {
                Elements = new Element[] { new PipElement(this, ResourcePip.UIType.Off, settingEnable),
                                           new PipElement(this, ResourcePip.UIType.On, settingEnable) };

                // Example: a config value of 0 gives Off, Convert.ToInt32 gives 0, so Elements[0],
                // the Off tile, becomes current.
                PipOnOff pipOnOff = CurrentPipStatus();
                CurrentElement = Elements[Convert.ToInt32(pipOnOff)];
            }
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");

            // A cached instance skipped registration in Run, so it registers its listeners here
            // and replaces the cached tiles before refreshing.
            if (useCache == true)
            {
                RegisterUpdateHandler();
                Elements = new Element[] { new PipElement(this, ResourcePip.UIType.Off, settingEnable),
                                           new PipElement(this, ResourcePip.UIType.On, settingEnable) };
            }
            UpdateCurrentElement();
            // Clearing the flag lets OnSelected act and makes OnExit remove the listeners
            // registered above.
            useCache = false;

            base.UpdateByOnShow();
        }

        // Destructor
        ~CompSettingPip()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            try
            {
                // The timer calls back OnTimer on this instance; if creation throws, the error is
                // only logged.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }

            // Cached instances register later, on their first UpdateByOnShow.
            if (useCache == false)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // Removes the PIP_ON_OFF listener added in OnUnfocused, whatever the cache state.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PIP_ON_OFF, this);

            if (useCache == false)
            {
                UnregisterUpdateHandler();
            }
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // To reduce number of ipc call, unregister handler while focused
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PIP_ON_OFF, this);
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            // Restores the PIP_ON_OFF listener that OnFocused removed, so changes made elsewhere
            // are tracked again once focus leaves.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PIP_ON_OFF, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPip(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            // Passes the same pip-shortcuts name that PipMenuItem launches.
            return CheckMenuReturnType("pip-shortcuts");
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_PIP";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When PIP is disabled a popup is shown and the toggle is skipped.
            if (PipCommon.ShowDisableInfomation())
            {
                return;
            }

            // A cached instance ignores selection until UpdateByOnShow has rebuilt its tiles.
            if (useCache == true)
            {
                return;
            }

            TogglePipOnOff();
            // The value is read back after writing it; OnFocused removed the PIP_ON_OFF listener,
            // so a toggle made while focused produces no OnChange call.
            CurrentElement = Elements[Convert.ToInt32(CurrentPipStatus())];
            UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // The enum name gives "PP_Off" or "PP_On".
            return "PP_" + CurrentPipStatus().ToString();
        }

        private void RegisterUpdateHandler()
        {
            // Hooks four sources: picture-mode events, the last-picture-mode config, source-info
            // signals and PIP enable changes. UnregisterUpdateHandler removes the same four, so
            // the two must stay paired.
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.VIDEO_LAST_PICTURE_MODE, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SOURCE_INFO_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PIP_MENU_ID, this);
        }
        private void UnregisterUpdateHandler()
        {
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.VIDEO_LAST_PICTURE_MODE, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SOURCE_INFO_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PIP_MENU_ID, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // Serves both PIP_ON_OFF and VIDEO_LAST_PICTURE_MODE changes; the key is only logged,
            // and every key leads to the same throttled refresh.
            FSLogger.DebugC("CompSettingPip OnCommonConfigChanged key : %s1 /changedValue: %d1",
                FSLogger.GetEnumName(key), changedValue);
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(Tizen.TV.Broadcast.TVService.Types.SignalType signal)
        {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1", FSLogger.GetEnumName(signal));
            // Only source-info changes refresh the tile.
            if (signal != SignalType.SOURCE_INFO_CHANGED)
            {
               return;
            }

            UpdateCurrentElement();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingPip OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            // In standby the event is only logged and nothing is refreshed.
            if (IsStandByMode() == true)
            {
                FSLogger.DebugC("CompSettingPip Skip update stand by powerstate");
            }
            else
            {
                // Nothing is refreshed while QuickSettingShowState reports false.
                if (CompSettingCommon.QuickSettingShowState() == false)
                {
                    return;
                }

                FSLogger.DebugC("timerInProgress:%s1",timerInProgress?"T":"F");
                // Example: with events at time 0 and 300, the first refreshes and starts the
                // timer. The second sets updateRequested and restarts the timer, so one trailing
                // refresh runs a full delay after the second event.
                if (timerInProgress == true)
                {
                    updateRequested = true;
                    updateTimer.Stop(true);
                    updateTimer.Start();
                }
                else
                {
                    updateTimer.Start();
                    timerInProgress = true;
                    UpdateAsync();
                }
            }
        }

        private void UpdateAsync()
        {
            // Re-reads PIP_ON_OFF, redraws the matching tile and refreshes the enable state. It is
            // called directly for the first event and under autoLock from OnTimer.
            CurrentElement = Elements[Convert.ToInt32(CurrentPipStatus())];
            UpdateItem();
            UpdateEnable();
        }

        private PipOnOff CurrentPipStatus()
        {
            int pipOnOff;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PIP_ON_OFF, out pipOnOff);

            FSLogger.DebugC("pipOnOff: %d1", pipOnOff);

            // Any nonzero value counts as On; for example 2 maps to On, which is index 1.
            if (pipOnOff == 0)
            {
                return PipOnOff.Off;
            }
            else
            {
                return PipOnOff.On;
            }
        }

        private void TogglePipOnOff()
        {
            // The opposite state is written as 0 or 1, so a stored nonzero value such as 2 becomes
            // 0 after one toggle.
            PipOnOff newPipOnOff = CurrentPipStatus();

            if (newPipOnOff == PipOnOff.Off)
            {
                newPipOnOff = PipOnOff.On;
            }
            else
            {
                newPipOnOff = PipOnOff.Off;
            }

            FSLogger.DebugC("Set pipOnOff: %s1", FSLogger.GetEnumName(newPipOnOff));
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.PIP_ON_OFF, Convert.ToInt32(newPipOnOff));
        }

        public override void UpdateEnable()
        {
            // The checker recomputes PIP enablement first, so the cached flag read next is
            // current.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PIP_MENU_ID);

            bool flag;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PIP_MENU_ID, out flag);
            SetEnableStatus(flag);
        }

        /// <summary>
        /// Enable callback registered under PIP_MENU_ID; it applies the given value without asking
        /// the checker again.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            SetEnableStatus(changedValue);
        }

        #region ITimer
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");

            // The deferred refresh runs only if an event arrived during the window.
            if (updateRequested == true)
            {
                lock (autoLock)
                {
                    UpdateAsync();
                }
                updateRequested = false;
            }

            // Cleared after the refresh so that the next event refreshes at once again.
            timerInProgress = false;

            return false;
        }
        #endregion ITimer
    }
}
