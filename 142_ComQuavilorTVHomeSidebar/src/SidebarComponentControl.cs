/*
 * Keeps the sidebar's runtime focus in line with what is on screen and with the device's power
 * state. The constructor subscribes to vconf key changes, a Vdb status key and power events, and
 * Dispose removes those subscriptions. Triggers such as a new child component, a non-home
 * fullscreen app, a source change, an activity index change or the service status turning to 1 all
 * lead to StartCheckRuntimeFocus. That method keeps at most one background pass running; the pass
 * picks the highest-priority component that wants focus and hands it, with a timestamp, to the
 * first-screen component. A request that arrives during a pass sets a flag, so exactly one more
 * pass follows.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA2.Core;

using Tizen.TV.System;
using Tizen.TV.System.Manager;

namespace Com.Quavilor.TV.Home.Sidebar
{
    /// <summary>
    /// Acts as the component's controller and as a Vdb value listener through IChangeValue, whose
    /// integer callback can start a focus check.
    /// </summary>
    public class SidebarComponentControl : Tizen.TV.Service.CoBA.Core.ComponentControl, IDisposable, IChangeValue
    {
        // Key List
        private const string VCONF_VS_TOP_APP_ID = "memory/visualcontroller/vs_top_app_id"; // Virtual Controller
        /// <summary>
        /// Read, not watched, by IsVirtualControllerConfict; a "conflict" value makes
        /// GetFullScreenVconf fall back to the appfw fullscreen key.
        /// </summary>
        private const string VCONF_VS_RUNNING_STATE = "memory/visualcontroller/running_state";
        private const string VCONF_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        private const string VCONF_CURRENT_SOURCE = "memory/eden/source/current_source";
        /// <summary>
        /// This is the only watched key that OnVconfCallback reads as an integer; the other keys
        /// are read as strings.
        /// </summary>
        private const string VCONF_CURRENT_MBR_ACTIVITY_INDEX = "db/mbr/activityindex"; // MultiBootRelease

        /// <summary>
        /// Used as the focus target when no component reports a positive priority, and when power
        /// or art-mode conditions override the normal choice.
        /// </summary>
        private string defaultFocusID = "d/media.category";

        /// <summary>
        /// Guards only the clock read in GetCurrentTime.
        /// </summary>
        private object timelock = new object();
        /// <summary>
        /// Guards both focusUpdateThread and checkAgain, so a starting request and a finishing pass
        /// see the same state.
        /// </summary>
        private object focusUpdateThreadLock = new object();
        /// <summary>
        /// A non-null value means a focus pass is in progress, and new requests only set
        /// checkAgain.
        /// </summary>
        private Thread focusUpdateThread = null;
        /// <summary>
        /// Records that at least one request arrived during the running pass; multiple requests
        /// fold into a single rerun.
        /// </summary>
        private bool checkAgain = false;

        /// <summary>
        /// Null when the cache passed to the constructor is not a SidebarCompFirstScreenCache,
        /// which is why every use is null-conditional.
        /// </summary>
        private SidebarCompFirstScreenCache compCache = null;

        public SidebarComponentControl(Component comp, ComponentCache list) : base(comp, list)
        {
            compCache = list as SidebarCompFirstScreenCache;
            // Subscriptions are made inside a task callback rather than inline. The VS top app key
            // is watched only when the visual controller is supported, and Dispose checks the same
            // property before removing it.
            FSParallelThread.Task((object o) =>
            {
                Vconf.NotifyKeyChanged(VCONF_CURRENT_SOURCE, OnVconfCallback, IntPtr.Zero);
                Vconf.NotifyKeyChanged(VCONF_FULLSCREEN_APPID, OnVconfCallback, IntPtr.Zero);
                if (FSSystemProperty.IsVisualControllerSupport)
                {
                    Vconf.NotifyKeyChanged(VCONF_VS_TOP_APP_ID, OnVconfCallback, IntPtr.Zero);
                }
                Vconf.NotifyKeyChanged(VCONF_CURRENT_MBR_ACTIVITY_INDEX, OnVconfCallback, IntPtr.Zero);
                // Registers this object for SIDEBAR_SERVICE_STATUS changes, which arrive in
                // OnChangeValue(Vdb.IntegerKey, int).
                Singleton<Vdb>.GetInstance().RegisterListener(Vdb.IntegerKey.SIDEBAR_SERVICE_STATUS, this);
                Deviced.StateChanged += OnDevicedStateChanged;

                return null;
            }, null, false, 5000);
        }

        //=============================================================================
        //
        // Dispose
        //
        //=============================================================================

        #region Dispose

        public void Dispose()
        {
            FSLogger.DebugC();

            // Undoes each subscription made in the constructor, including the conditional VS top
            // app key.
            Deviced.StateChanged -= OnDevicedStateChanged;
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_MBR_ACTIVITY_INDEX, OnVconfCallback);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_SOURCE, OnVconfCallback);
            Vconf.IgnoreKeyChanged(VCONF_FULLSCREEN_APPID, OnVconfCallback);
            if (FSSystemProperty.IsVisualControllerSupport)
            {
                Vconf.IgnoreKeyChanged(VCONF_VS_TOP_APP_ID, OnVconfCallback);
            }
            Singleton<Vdb>.GetInstance().UnregisterListener(Vdb.IntegerKey.SIDEBAR_SERVICE_STATUS, this);
        }

        #endregion Dispose

        //=============================================================================
        //
        // Component Management
        //
        //=============================================================================

        #region Component Management

        public override void OnAddComponent(Component comp)
        {
            base.OnAddComponent(comp);
            FSLogger.DebugC("Add Component %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, comp.ID);
            // The priority written into existFocus is not read here; CheckRuntimeFocus asks every
            // component again when it picks a target.
            int existFocus = 0;
            comp.WantToFocus(ref existFocus);
            // Tells the cache the child's ID before the focus check is requested.
            compCache?.OnAddChildComponent(comp.ID);
            StartCheckRuntimeFocus();
        }

        #endregion Component Management

        //=============================================================================
        //
        // System
        //
        //=============================================================================

        #region System

        /**
         * Vconf Events
         */

        #region Vconf Events

        public void OnVconfCallback(IntPtr node, IntPtr userData)
        {
            // Any exception from marshaling or from a handler is logged and kept from leaving this
            // callback.
            try
            {
                VconfKeyNode nData = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));
                string changedKey = Marshal.PtrToStringAnsi(nData.keyname);
                // The activity index key is an integer key, so its text comes from intValue; the
                // other keys take strValue as an ANSI string.
                string changedValue = changedKey == VCONF_CURRENT_MBR_ACTIVITY_INDEX ? nData.intValue.ToString() : Marshal.PtrToStringAnsi(nData.strValue);
                FSLogger.DebugC("%s1|%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, changedKey, changedValue);

                switch (changedKey)
                {
                    // The activity index value itself is ignored. The current fullscreen app is
                    // read from whichever key GetFullScreenVconf selects, and a check starts only
                    // when that app is not home.
                    case VCONF_CURRENT_MBR_ACTIVITY_INDEX:
                        {
                            string curPackageID;
                            FSConfigAdapter.GetInstance().GetConfigStr(GetFullScreenVconf(), out curPackageID);
                            if (!IsHomeID(curPackageID))
                            {
                                StartCheckRuntimeFocus();
                            }
                        }
                        break;

                    case VCONF_CURRENT_SOURCE:
                        OnCurrentSourceChanged(changedValue);
                        break;

                    // Both fullscreen keys share one handler, which drops changes from the key
                    // that is not currently active.
                    case VCONF_VS_TOP_APP_ID:
                    case VCONF_FULLSCREEN_APPID:
                        OnFullScreenChanged(changedKey, changedValue);
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        #region Fullscreen app id

        /**
         * Check Full Screen
         */
        public void OnCurrentSourceChanged(string changedValue)
        {
            // Reacts like the activity index case: the changed source value is only logged, and
            // the decision rests on the active fullscreen app.
            string key = GetFullScreenVconf();
            string packageID;
            FSConfigAdapter.GetInstance().GetConfigStr(key, out packageID);
            FSLogger.InfoC("changedValue: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, changedValue);
            FSLogger.InfoC("fullID: %s1 (key: %s2)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, packageID, key);

            if (!IsHomeID(packageID))
            {
                StartCheckRuntimeFocus();
            }
        }

        public void OnFullScreenChanged(string key, string changedValue)
        {
            FSLogger.DebugC("%s1: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, key, changedValue);
            if (key == VCONF_VS_TOP_APP_ID || key == VCONF_FULLSCREEN_APPID)
            {
                string curKey = GetFullScreenVconf();
                // For example, with the visual controller supported but its state at "conflict",
                // the active key is the appfw key, so a change to the VS top app key is only
                // logged.
                if (key != GetFullScreenVconf())
                {
                    FSLogger.DebugC("%s1 is not cur fullscreen key (cur key: %s2)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, key, curKey);
                }
                else
                {
                    if (!IsHomeID(changedValue))
                    {
                        StartCheckRuntimeFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Picks the VS top app key only when the visual controller is supported and not in
        /// conflict; otherwise it returns the appfw fullscreen key.
        /// </summary>
        private string GetFullScreenVconf()
        {
            if (FSSystemProperty.IsVisualControllerSupport && !IsVirtualControllerConfict())
            {
                return VCONF_VS_TOP_APP_ID;
            }
            else
            {
                return VCONF_FULLSCREEN_APPID;
            }
        }

        /// <summary>
        /// Compares plain string equality against the configured home package ID, which is read
        /// again on every call.
        /// </summary>
        private bool IsHomeID(string packageID)
        {
            string homeID;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOME_PACKAGE_ID, out homeID);
            return homeID == packageID;
        }

        private bool IsVirtualControllerConfict()
        {
            //Returns
            //"conflict" : The virtual controller is out of service because of the conflict between applications.
            //"normal" : The virtual controller can work normally.
            string curState;
            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_VS_RUNNING_STATE, out curState);
            FSLogger.InfoC("%s1 : %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, VCONF_VS_RUNNING_STATE, curState);

            // Only the exact text "conflict" counts; "normal" or any other value keeps the VS key
            // active.
            return curState == "conflict";
        }

        #endregion Fullscreen app id

        #endregion Vconf Events

        #region DevicedEvents

        /// <summary>
        /// Sets focus directly to the default ID, bypassing the worker thread and the
        /// service-status check. This happens on sleep when the low-battery feature flag is
        /// nonzero, or when the event mode is Lock and the device currently reports frame-art lock
        /// mode.
        /// </summary>
        private void OnDevicedStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            FSLogger.DebugC("PowerState %s1 -> %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(e.PrevState), FSLogger.GetEnumName(e.CurState));
            FSLogger.DebugC("AmbientMode %s1 -> %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(e.PrevMode), FSLogger.GetEnumName(e.CurMode));

            int enableLowBattery;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EXIST_LOW_BATTERY_FEATURE, out enableLowBattery);
            long currentTime = GetCurrentTime();
            if (e.CurState == PowerState.SLEEP && enableLowBattery != 0)
            {
                FSLogger.InfoC("    Set runtime focus to %s1. [PS|%s2][AM|%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, defaultFocusID, FSLogger.GetEnumName(e.CurState), FSLogger.GetEnumName(e.CurMode));
                SidebarFirstscreen first = m_component as SidebarFirstscreen;
                first?.UpdateRuntimeFocus(defaultFocusID, currentTime);
            }
            else if (e.CurMode == AmbientMode.Lock && IsFrameArtMode())
            {
                FSLogger.InfoC("    Set runtime focus to %s1. [PS|%s2][AM|%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, defaultFocusID, FSLogger.GetEnumName(e.CurState), FSLogger.GetEnumName(e.CurMode));
                SidebarFirstscreen first = m_component as SidebarFirstscreen;
                first?.UpdateRuntimeFocus(defaultFocusID, currentTime);
            }
        }

        // 정확한 시간을 리턴하진 않지만, 현재 설정 포커스를 해지한 시간만 알면 되므로, 충분함.
        private long GetCurrentTime()
        {
            long currentTime = 0;
            lock (timelock)
            {
                // Milliseconds since the Unix epoch, in UTC; the value serves as the timestamp
                // passed to UpdateRuntimeFocus.
                currentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            }
            return currentTime;
        }

        private bool IsFrameArtMode()
        {
            AmbientMode changedMode = Deviced.GetAmbientMode();
            AmbientModeType changedModeType = Deviced.GetAmbientModeType();
            // Needs both Lock mode and the FRAMEART bit; for example, Lock with a type that lacks
            // that bit gives false.
            bool isArtMode = (changedMode == AmbientMode.Lock && (changedModeType & AmbientModeType.FRAMEART) != 0);
            FSLogger.InfoC("    AmbientMode: %s1, AmbientModeType: %s2 => Art Mode: %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(changedMode), FSLogger.GetEnumName(changedModeType), ((isArtMode) ? "T" : "F"));
            return isArtMode;
        }

        #endregion DevicedEvents

        #region RunTimeFocus
        // 다른 사이드바나 시스템 UI에 의해 시드 포커스가 해지시, 재 설정할때.
        private void StartCheckRuntimeFocus()
        {
            FSLogger.DebugC(nameof(StartCheckRuntimeFocus));

            // A status of 0 skips the check entirely; any nonzero value lets it proceed.
            int sidebarStatus = Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.SIDEBAR_SERVICE_STATUS);
            if (sidebarStatus == 0)
            {
                FSLogger.DebugC("skip to check runtime focus");
                return;
            }

            lock (focusUpdateThreadLock)
            {
                // Coalesces requests: while a pass runs, later calls only mark checkAgain instead
                // of starting another thread.
                if (focusUpdateThread != null)
                {
                    FSLogger.InfoC("focusUpdateThread is running.");
                    checkAgain = true;
                    return;
                }
                focusUpdateThread = new Thread(() =>
                {
                    CheckRuntimeFocus();
                });
                // A background thread does not keep the process alive at exit.
                focusUpdateThread.IsBackground = true;
                focusUpdateThread.Start();
            }
        }

        private void CheckRuntimeFocus()
        {
            if (listComponent == null || listComponent.Count == 0)
            {
                FSLogger.ErrorC("Can not set run time focus!!! listComponent.Count: %d1", (listComponent == null) ? 0 : listComponent.Count);
                // The state must be cleared here too; otherwise focusUpdateThread would stay
                // non-null and every later request would only set checkAgain.
                lock (focusUpdateThreadLock)
                {
                    focusUpdateThread = null;
                    checkAgain = false;
                }
                return;
            }
            // The selection loop walks this copy rather than the live list.
            List<Component> tempComponent = new List<Component>();
            foreach (Component c in listComponent)
            {
                tempComponent.Add(c);
            }

            // The timestamp is taken at the start of the pass, before the priorities are queried.
            long currentTime = GetCurrentTime();
            string targetFocusID = defaultFocusID;

            FSPowerManager power = new FSPowerManager();
            FSPowerManager.State eventPowerState = power.PowerState();
            int enableLowBattery;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EXIST_LOW_BATTERY_FEATURE, out enableLowBattery);
            // && binds tighter than ||, so frame-art mode alone is enough, or power OFF together
            // with a nonzero low-battery flag.
            if (IsFrameArtMode() || eventPowerState == FSPowerManager.State.OFF && enableLowBattery != 0)
            {
                FSLogger.InfoC("    Set to %s1 (power state: %s2)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, targetFocusID, FSLogger.GetEnumName(eventPowerState));
            }
            else
            {
                // Only priorities above zero compete, and a strictly greater value is needed to
                // win. For priorities 0, 3, 5, 5 the first 5 wins; if all are 0, the default ID
                // remains.
                int selectedPriority = -1;
                foreach (Component c in tempComponent)
                {
                    int priority = 0;
                    if (c.WantToFocus(ref priority) && priority > 0)
                    {
                        if (selectedPriority < priority)
                        {
                            selectedPriority = priority;
                            targetFocusID = c.ID;
                            FSLogger.InfoC("[candidateID] ... %s1 (priority: %d1)", selectedPriority, 9999999L, 9999999L, 9999999L, 9999999L, targetFocusID);
                        }
                    }
                    FSLogger.DebugC("... %s1 (priority: %d1)", priority, 9999999L, 9999999L, 9999999L, 9999999L, c.ID);
                }
            }

            SidebarFirstscreen first = m_component as SidebarFirstscreen;
            first?.UpdateRuntimeFocus(targetFocusID, currentTime);

            bool checkAgainFlag = false;
            lock (focusUpdateThreadLock)
            {
                // The flag is read and cleared under the lock, and the rerun starts outside it, so
                // StartCheckRuntimeFocus can take the lock again and repeat the status check.
                checkAgainFlag = checkAgain;
                focusUpdateThread = null;
                checkAgain = false;
            }

            if (checkAgainFlag)
            {
                FSLogger.InfoC("Update Runtime Focus again.");
                StartCheckRuntimeFocus();
            }
        }


        #endregion RunTimeFocus

        #region IChangeValue
        public void OnChangeValue(Vdb.StringKey key, string value) { }
        /// <summary>
        /// Only a change of SIDEBAR_SERVICE_STATUS to exactly 1 starts a focus check; other values
        /// are ignored.
        /// </summary>
        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
            if (key == Vdb.IntegerKey.SIDEBAR_SERVICE_STATUS)
            {
                if (value == 1)
                {
                    StartCheckRuntimeFocus();
                }
            }
        }
        public void OnChangeValue(string key, object value) { }
        #endregion IChangeValue

        #endregion System
    }
}
