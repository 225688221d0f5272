/*
 * Tracks whether the rotate-panel key was pressed recently, by watching the pressed-keycode vconf
 * key and exposing the result as IsPressedRotationKey. When the vconf value equals
 * ROTATION_KEY_VALUE, the flag is set and a TIMEOUT timer is started or restarted. The flag clears
 * in one of two ways: OnTimer clears it when the timer fires, or AutoRotationControl's
 * OnStartRotation event clears it and stops and deletes the timer. The flag therefore stays true
 * only between a key press and the first of timer expiry or rotation start.
 */
using System;
using System.Runtime.InteropServices;
using MSView.Controls;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.BPI.Library.ITimer;

namespace CompMultiScreen.CompMultiScreen.Common {
    internal class MVKeyControl : Singleton<MVKeyControl>, ITimer {

        private const string VCONF_KEY_PRESSED = "memory/window_system/pressed_keycode";

        private const string ROTATION_KEY = "XF86KeyRotatePanel";

        private const int ROTATION_KEY_VALUE = 569;
        private const int TIMEOUT = 1000;

        /// <summary>
        /// Read by other code to tell a key-driven rotation apart; it is written only from the
        /// vconf callback, OnTimer and OnStartRotation.
        /// </summary>
        public bool IsPressedRotationKey { get; private set; } = false;

        private CSTimer timer = null;

        /// <summary>
        /// Private, so the single instance comes from Singleton&lt;MVKeyControl&gt;; creating it
        /// subscribes both callbacks at once.
        /// </summary>
        private MVKeyControl() {
            RegisterCallback();
            Singleton<AutoRotationControl>.GetInstance().OnStartRotation += OnStartRotation;
        }

        private void RegisterCallback() {
            try {
                Vconf.NotifyKeyChanged(VCONF_KEY_PRESSED, OnChangeVconfKeyPressed, IntPtr.Zero);
            } catch (Exception e) {
                FSLogger.Error($"Fail to register memory/window_system/pressed_keycode. error:[{e.Message}]");
            }
        }

        private void UnregisterCallback() {
            try {
                Vconf.IgnoreKeyChanged(VCONF_KEY_PRESSED, OnChangeVconfKeyPressed);
            } catch (Exception e) {
                FSLogger.Error($"Fail to unregister memory/window_system/pressed_keycode. error:[{e.Message}]");
            }
        }

        /// <summary>
        /// Does nothing unless a key press is pending, so rotations not started by the key leave
        /// the timer alone.
        /// </summary>
        private void OnStartRotation() {
            if (IsPressedRotationKey == false) {
                return;
            }

            FSLogger.Error("OnStartRotation");

            IsPressedRotationKey = false;
            StopTimer();
        }

        /// <summary>
        /// The node pointer is marshalled into a VconfKeyNode and only its integer value is
        /// compared; presses of any other key leave the flag and timer untouched.
        /// </summary>
        private void OnChangeVconfKeyPressed(IntPtr node, IntPtr userData) {
            VconfKeyNode vconfNode = Marshal.PtrToStructure<VconfKeyNode>(node);

            string name = Marshal.PtrToStringAnsi(vconfNode.keyname);
            int value = vconfNode.intValue;

            if (value == ROTATION_KEY_VALUE) {
                FSLogger.Error("XF86KeyRotatePanel is pressed!!");

                IsPressedRotationKey = true;
                StartTimer();
            }
        }

        /// <summary>
        /// The first press creates the timer and registers this object as its handler. A later
        /// press stops the running timer before starting it again, so each press restarts the full
        /// TIMEOUT period.
        /// </summary>
        private void StartTimer() {
            FSLogger.Error("StartTimer");

            if (timer == null)
            {
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMEOUT);
                timer.SetHandler(this);
            }
            else
            {
                timer.Stop(true);
            }
            
            timer.Start();
        }

        /// <summary>
        /// Deleting the timer and setting it to null makes the next StartTimer build a new one and
        /// register the handler again.
        /// </summary>
        private void StopTimer() {
            FSLogger.Error("StopTimer");

            if (timer != null)
            {
                timer.Stop(true);
                timer.Delete();
                timer = null;
            }
        }

        /// <summary>
        /// Fires TIMEOUT after the last press unless a rotation started first, and only clears the
        /// flag; the timer object is kept for reuse.
        /// </summary>
        public bool OnTimer() {
            FSLogger.Error("OnTimer");

            IsPressedRotationKey = false;
            return false;
        }
    }
}
