/*
 * Tracks a vconf integer key that signals a warning, and keeps IsEWBSWarning equal to whether that
 * key is 1. Initialize reads the current value and then registers a change listener; Terminate
 * removes that listener. The listener acts only when the flag actually changes. When the flag
 * becomes true and PowerManager is in one of the listed power states, it asks PowerManager to exit
 * the app.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using EzcalApp.Helpers;
using System.Runtime.InteropServices;

namespace EzcalApp.Controls
{
    class EWBSControl : Singleton<EWBSControl>
    {
        private const string EWBS_INPUT_WINDOW_ID = "memory/ewbs-app/input_window_id";

        public bool IsEWBSWarning = false;

        public EWBSControl()
        {
            FSLogger.Error("create");
        }

        public void Initialize()
        {
            // If the read fails, IsEWBSWarning keeps its earlier value, which is false on a new
            // instance. The logged value is then whatever the out parameter was given.
            var ret = VconfHelper.GetVconfInt(EWBS_INPUT_WINDOW_ID, out int value);
            FSLogger.Error(string.Format("{0}: {1}", EWBS_INPUT_WINDOW_ID, value));
            if (ret == true)
            {
                // Only the value 1 counts as a warning; 0 or any other number clears the flag.
                IsEWBSWarning = (value == 1);
            }

            RegisterVconfListener();
        }

        private void RegisterVconfListener()
        {
            FSLogger.Error("RegisterVconfListener");

            // The same VconfKeyChanged delegate is passed to IgnoreKeyChanged in Terminate to undo
            // this registration.
            Vconf.NotifyKeyChanged(EWBS_INPUT_WINDOW_ID, VconfKeyChanged, IntPtr.Zero);
        }

        private void UnRegisterVconfListener()
        {
            FSLogger.Error("UnRegisterVconfListener");

            Vconf.IgnoreKeyChanged(EWBS_INPUT_WINDOW_ID, VconfKeyChanged);
        }

        private void VconfKeyChanged(IntPtr node, IntPtr userData)
        {
            // The native node pointer is copied into a managed VconfKeyNode so that its name and
            // integer value can be read.
            VconfKeyNode keyNode = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));

            string keyName = Vconf.KeynodeGetName(ref keyNode);
            int value = Vconf.KeynodeGetInt(ref keyNode);
            if (keyName == EWBS_INPUT_WINDOW_ID)
            {
                bool newIsEWBSWarning = (value == 1);
                // Repeated notifications with the same meaning are ignored, so the exit logic
                // below runs only on a false-to-true change.
                if (IsEWBSWarning != newIsEWBSWarning)
                {
                    FSLogger.Error($"{keyName} is changed from: {IsEWBSWarning} to: {newIsEWBSWarning}");
                    IsEWBSWarning = newIsEWBSWarning;

                    if (IsEWBSWarning == true)
                    {
                        var state = Singleton<Managers.PowerManager>.GetInstance().PowerState;
                        // The app exits only when the power state is in the inclusive PAUSE to
                        // RESUME range of the enum, or is TERMINATE; in any other state only the
                        // flag is updated.
                        if ((state >= Configs.Enums.POWER_STATE.PAUSE && state <= Configs.Enums.POWER_STATE.RESUME) || state == Configs.Enums.POWER_STATE.TERMINATE)
                        {
                            FSLogger.Error($"IsEWBSWarning is true. Exit app");
                            Singleton<Managers.PowerManager>.GetInstance().ExitApp();
                        }
                    }
                }
            }
        }

        public void Terminate()
        {
            // Terminate is the only shown place that removes the listener registered in
            // Initialize.
            UnRegisterVconfListener();
        }
    }
}
