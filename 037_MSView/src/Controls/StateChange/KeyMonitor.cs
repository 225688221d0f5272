/*
 * Keeps the remote-control keys that the app's windows hold exclusively in step with the app's
 * state machine. The constructor records its thread's id, and the public grab and ungrab methods
 * compare the caller's thread with it: they call TVWindow directly on that thread, or hand the
 * call to FSEventManager.Send from any other. Initialize grabs the main-window key set and the
 * tools key, then subscribes OnChangeStatus. PreInitialize and Terminate release those grabs, and
 * Terminate also unsubscribes. During a transition, a wider TOP_EXCLUSIVE set is grabbed at
 * PreCondition and released at STOPPING, while Ready drops or restores the main-window set around
 * control mode.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;

using MSView.Controls.Layout;
using MSView.Models.Layout;

namespace MSView.Controls.StateChange
{
    // Session. temporary setting for registeration of key status by it's main window control.
    class KeyMonitor : Singleton<KeyMonitor>
    {
        // Grab Key list members
        List<KeyValuePair<string, TVKeyGrabModes>> KeyGrabList = new List<KeyValuePair<string, TVKeyGrabModes>>();

        // Constructor
        private KeyMonitor()
        {
            // The thread that runs this constructor becomes the reference for CheckIfMainThread,
            // so the singleton should first be created on the thread that owns the windows.
            CheckMainThreadID();
        }

        /// <summary>
        /// Called by StateMachineControl once Initialize has subscribed it, with one call per
        /// transition phase.
        /// </summary>
        private void OnChangeStatus(MVState src, MVState dest, Status status, RequestInfo info)
        {
            using (CheckTime _t = new CheckTime("MSprofile KeyMonitor " + status.ToString()))
            {
                FSLogger.Info(string.Format("OnChangeStatus = [{0}] [{1}] [{2}]", src, dest, status));
                switch (status) // src is NOT changed.
                {
                    case Status.PreCondition:
                        {
                            // The count is read before GetGrabListForStateChange rebuilds the
                            // list, so it logs the previous size: 0 on the first transition and 11
                            // after that.
                            FSLogger.Info(string.Format("GrabKeyList = [{0}] [{1}] [{2}] {3}", src, dest, status, KeyGrabList.Count));
                            // These grabs go to the ContainerControl window and run on the calling
                            // thread with no main-thread check.
                            GrabKeyList(GetGrabListForStateChange());
                            break;
                        }

                    case Status.Ready:
                        {
                            // Only a transition that crosses the control-mode boundary changes the
                            // grabs. For example, non-control to control releases the seven
                            // main-window keys, and control to control does nothing.
                            if (src.IsControlMode() == false && dest.IsControlMode() == true)
                            {
                                UnGrabKeysForMainWindow();
                            }
                            if (src.IsControlMode() == true && dest.IsControlMode() == false)
                            {
                                GrabKeysForMainWindow();
                            }
                            break;
                        }

                    case Status.STOPPING:
                        {
                            FSLogger.Info(string.Format("UnGrabKeyList = [{0}] [{1}] [{2}] {3}", src, dest, status, KeyGrabList.Count));
                            // The list is rebuilt with the same eleven entries, so this releases
                            // exactly what PreCondition grabbed.
                            UnGrabKeyList(GetGrabListForStateChange());
                            break;
                        }

                    default:
                        {
                            FSLogger.Info(string.Format("doNothing = [{0}] [{1}] [{2}]", src, dest, status));
                            break;
                        }
                }
            }
        }

        private void GrabKeyList(List<KeyValuePair<string, TVKeyGrabModes>> list)
        {
            foreach (KeyValuePair<string, TVKeyGrabModes> item in list)
            {
                FSLogger.Info(string.Format("Grab key list ({0}|{1})", item.Key, item.Value));
            }
            // This targets the ContainerControl window, unlike the main-window methods, which use
            // Window.Instance.
            TVWindow.GrabKeyList(Singleton<ContainerControl>.GetInstance().Window, list);
        }

        private void UnGrabKeyList(List<KeyValuePair<string, TVKeyGrabModes>> list)
        {
            foreach (KeyValuePair<string, TVKeyGrabModes> item in list)
            {
                FSLogger.Info(string.Format("UnGrab key list ({0}|{1})", item.Key, item.Value));
            }
            TVWindow.UnGrabKeyList(Singleton<ContainerControl>.GetInstance().Window, list);
        }

        /// <summary>
        /// Clears and refills the shared KeyGrabList field and returns that same instance, so
        /// repeated calls never accumulate duplicates. A reference kept from an earlier call sees
        /// the refreshed contents.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetGrabListForStateChange()
        {
            KeyGrabList.Clear();
            // Grab keys that consists of resource.
            //// Resource Manager's key (volume, home, direction, extra)
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86More", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.TOP_EXCLUSIVE));

            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.TOP_EXCLUSIVE));

            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRaiseVolume", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioLowerVolume", TVKeyGrabModes.TOP_EXCLUSIVE));
            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioMute", TVKeyGrabModes.TOP_EXCLUSIVE));

            KeyGrabList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86BTVoice", TVKeyGrabModes.TOP_EXCLUSIVE));

            return KeyGrabList;
        }

        /// <summary>
        /// Releases the main-window set, the tools key and the exit key. It leaves the state-change
        /// list and the event subscription alone.
        /// </summary>
        public void PreInitialize()
        {
            FSLogger.Info();

            // UnGrab start
            UnGrabKeysForMainWindow();
            UnGrabToolsKeyForMainWindow();
            UnGrabExitKeyForMainWindow();
            // UnGrab End
        }

        /// <summary>
        /// The exit key is grabbed here only as part of the EXCLUSIVE main-window set. Each call
        /// adds another OnChangeStatus subscription, so calling this twice makes every transition
        /// run twice.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info();

            // Grab start
            //// Window's key (back, exit, return, direction)
            GrabKeysForMainWindow();
            //// Tools key (simple menu)
            GrabToolsKeyForMainWindow();
            //// Event registration for state
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += OnChangeStatus;
            // Grab End
        }

        /// <summary>
        /// Releases every group of grabs this class can hold, including the state-change list even
        /// if no transition grabbed it. It then detaches the handler so later transitions no longer
        /// change grabs.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info();

            UnGrabKeysForMainWindow();
            UnGrabKeyList(GetGrabListForStateChange());
            UnGrabToolsKeyForMainWindow();
            UnGrabExitKeyForMainWindow();

            Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= OnChangeStatus;
        }

        /// <summary>
        /// Grabs XF86Exit in TOP_EXCLUSIVE mode, which differs from the EXCLUSIVE XF86Exit entry in
        /// the main-window set.
        /// </summary>
        public void GrabExitKeyForMainWindow()
        {
            FSLogger.Error();
            if (!CheckIfMainThread())
            {
                // Off the main thread, the grab is handed to FSEventManager.Send, and the lambda
                // ignores its argument.
                FSEventManager.Send((o) => { TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TOP_EXCLUSIVE); });
            }
            else
                TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TOP_EXCLUSIVE);
        }

        public void UnGrabExitKeyForMainWindow()
        {
            FSLogger.Error();
            if (!CheckIfMainThread())
            {
                FSEventManager.Send((o) => { TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TOP_EXCLUSIVE); });
            }
            else
                TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TOP_EXCLUSIVE);
        }

        /// <summary>
        /// Seven keys (back, exit, return and the four directions), all in EXCLUSIVE mode.
        /// </summary>
        public void GrabKeysForMainWindow()
        {
            FSLogger.Error("GrabKeysForMainWindow START");
            List<KeyValuePair<string, TVKeyGrabModes>> MainWindowKeyGrabList = new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.EXCLUSIVE)
            };
            if (!CheckIfMainThread())
            {
                // On this path the END log is not written, so a START without an END marks a grab
                // handed off from another thread.
                FSEventManager.Send((o) => { TVWindow.GrabKeyList(Window.Instance, MainWindowKeyGrabList); });
            }
            else
            { 
                TVWindow.GrabKeyList(Window.Instance, MainWindowKeyGrabList);
                FSLogger.Error("GrabKeysForMainWindow END");
            }

        }

        public void UnGrabKeysForMainWindow()
        {
            FSLogger.Error("UnGrabKeysForMainWindow START");
            // These keys and modes must match GrabKeysForMainWindow so that every grab made there
            // is released here.
            List<KeyValuePair<string, TVKeyGrabModes>> MainWindowKeyGrabList = new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.EXCLUSIVE)
            };
            if (!CheckIfMainThread())
            {
                // The list is captured by the lambda, so the ungrab that runs later on the main
                // thread uses these same seven entries.
                FSEventManager.Send((o) => { TVWindow.UnGrabKeyList(Window.Instance, MainWindowKeyGrabList); });
            }
            else
            {
                TVWindow.UnGrabKeyList(Window.Instance, MainWindowKeyGrabList);
                FSLogger.Error("UnGrabKeysForMainWindow END");
            }
        }

        /// <summary>
        /// Grabs XF86SimpleMenu in TOP_EXCLUSIVE mode, with the same thread routing as the other
        /// public grab methods.
        /// </summary>
        public void GrabToolsKeyForMainWindow()
        {
            FSLogger.Error();
            if (!CheckIfMainThread())
            {
                FSEventManager.Send((o) => { TVWindow.GrabKey(Window.Instance, "XF86SimpleMenu", TVKeyGrabModes.TOP_EXCLUSIVE); });
            }
            else
                TVWindow.GrabKey(Window.Instance, "XF86SimpleMenu", TVKeyGrabModes.TOP_EXCLUSIVE);
        }

        public void UnGrabToolsKeyForMainWindow()
        {
            FSLogger.Error();
            if (!CheckIfMainThread())
            {
                // The release is handed off the same way as the grab, so it needs the same key and
                // mode to match.
                FSEventManager.Send((o) => { TVWindow.UnGrabKey(Window.Instance, "XF86SimpleMenu", TVKeyGrabModes.TOP_EXCLUSIVE); });
            }
            else
                TVWindow.UnGrabKey(Window.Instance, "XF86SimpleMenu", TVKeyGrabModes.TOP_EXCLUSIVE);
        }


        // Grab/Ungrab thread trace code start.
        int mainThreadID = 0;

        /// Method update main thread to current thread id.
        private void CheckMainThreadID()
        {
            // ManagedThreadId is the runtime's per-thread id, and it is also logged to help trace
            // thread mix-ups.
            mainThreadID = Thread.CurrentThread.ManagedThreadId;
            FSLogger.Error(string.Format("MainThread ID: {0}", mainThreadID));
            return;
        }

        /// Method comparing current thread id with stored main thread id.
        private bool CheckIfMainThread()
        {
            // Returns true only when the current managed thread id equals the one recorded at
            // construction. Any other thread, such as a pool or timer thread, gets false.
            int tmpID = Thread.CurrentThread.ManagedThreadId;
            if (mainThreadID == tmpID)
                return true;
            return false;
        }
        // Grab/Ungrab thread trace code end.
    }
}
