/*
 * Tracks the TV's power state and ambient mode from Deviced and turns certain transitions into a
 * multiview exit request. The constructor reads the current values, PreInitialize subscribes to
 * Deviced.StateChanged, and Initialize enables exit requests. Changes that arrive before
 * Initialize therefore only update the properties. Terminate turns the requests off again without
 * unsubscribing.
 */
using MSView.Common;
using MSView.Models;
using MSView.Models.Multiview;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;

namespace MSView.Controls.System
{
    class PowerManager
    {
        public PowerState CurPowerState { get; private set; }

        public AmbientMode CurAmbientMode { get; private set; }

        bool initDone = false;

        public PowerManager()
        {
            CurPowerState = Deviced.DevicePowerGetState();
            CurAmbientMode = Deviced.GetAmbientMode();
        }

        ~PowerManager()
        {
            FSLogger.Error("Destory");
            Deviced.StateChanged -= OnPowerStateChanged;
        }

        public void PreInitialize()
        {
            FSLogger.Error("PreInitialize");

            Deviced.StateChanged += OnPowerStateChanged;
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");

            initDone = true;
        }

        private void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            FSLogger.Error(string.Format("Power changed: state[{0}|{1}] ambient mode[{2}|{3}] reason[{4}]",
                e.PrevState, e.CurState, e.PrevMode, e.CurMode, Deviced.DevicePowerGetWakeupReason().ToString()));

            CurPowerState = e.CurState;
            CurAmbientMode = e.CurMode;

            var reason = MultiViewOffReason.NONE;

            // Any nonzero ambient mode takes priority over the power-state check below. For
            // example, ACTIVE to SUSPEND with CurMode 0 and no app-booting support yields
            // POWER_OFF, while the same change with ambient mode on yields AMBIENT.
            if ((int)e.CurMode != 0)
            {
                FSLogger.Error("Amibent mode on.");
                reason = MultiViewOffReason.AMBIENT;
            }
            else if (CommonConfig.IsAppBootingSupport == false)
            {
                if (e.CurState == PowerState.SUSPEND &&
                   (e.PrevState == PowerState.ACTIVE || e.PrevState == PowerState.LCD_OFF))
                {
                    FSLogger.Error("Power state is changed to Standby.");
                    reason = MultiViewOffReason.POWER_OFF;
                }
            }

            // On resume from SUSPEND to ACTIVE without app-booting support, the effector is
            // hidden, whether or not Initialize has been called.
            if (e.PrevState == PowerState.SUSPEND && e.CurState == PowerState.ACTIVE)
            {
                if (CommonConfig.IsAppBootingSupport == false)
                {
                    Effector.EffectorManager.Hide(false);
                }
            }

            // The properties above are updated even when the request is skipped here.
            if (initDone == false)
            {
                FSLogger.Error("PowerManager is not ready. Skip RequestExit.");
            }
            else if (reason != MultiViewOffReason.NONE)
            {
                FSLogger.Error("call RequestExit func.");
                StateChange.Exiter.GetInstance().RequestExit(reason);
            }
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");

            initDone = false;
        }
    }
}
