/*
 * Keeps the Avoc "new home" setting and the panel mute in step with which app holds the fullscreen
 * app id. ResigterEventForAvoc either switches Avoc on at once or subscribes to FULLSCREEN_APPID
 * changes, and OnChange later switches it on and unsubscribes. ExitFullHome runs TrySetPanelMute
 * and the Avoc off call on a background task, raising waitingCheckResolution while it runs.
 * ReapplyResolution polls that flag and then reapplies resolution if the panel mute call asked for
 * it. The two resolution fields are written and read on thread-pool tasks.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Videoenhancer;
using Tizen.TV.Service.ViewPlugin.Common;
using Page = Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Singleton that registers itself as the string config listener, so OnChange receives
    /// FULLSCREEN_APPID updates.
    /// </summary>
    internal class FSAVMuteControl : Singleton<FSAVMuteControl>, IConfigStrListener
    {
        private FSPowerManager pm = null;
        /// <summary>
        /// Guards registration so the config callback is added and removed at most once per cycle.
        /// </summary>
        private bool vconfCallbackRegistered = false;
        /// <summary>
        /// When set, the next FULLSCREEN_APPID change switches Avoc on whatever the mode or new app
        /// id.
        /// </summary>
        private bool needUnmute = false;

        /// <summary>
        /// Filled lazily by AvocSettingForHome(1); it stays null if GetCurrentSourceInfo does not
        /// return 1, so the lookup is retried on the next call.
        /// </summary>
        internal string CurrentSource = null;

        /// <summary>
        /// Dispatched through FSEventManager.Send only in ExitFullHome's non-pause branch, when
        /// TrySetPanelMute reports pass.
        /// </summary>
        internal Action PanelMute = null;
        private bool waitingCheckResolution = false;
        /// <summary>
        /// Result of TrySetPanelMute, consumed and cleared by ReapplyResolution.
        /// </summary>
        private bool needCallResolution = false;
        /// <summary>
        /// Counts 100 ms polls in ReapplyResolution: 100 gives about 10 s, and the debug value 500
        /// about 50 s.
        /// </summary>
        private readonly int WaitCount = FSSystemProperty.IsDebugMode ? 500 : 100;

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.FULLSCREEN_APPID)
            {
                FSLogger.InfoC("fullscreen_app:%s1, needUnmute:%s2", changedValue, needUnmute ? "T" : "F");
                // Fires when the current mode is S mode and this package took fullscreen, or when
                // a deferred unmute is pending. It unregisters before switching on, so it acts
                // once per registration.
                if ((Page.CurrentState.GetShowModeState(Page.CurrentState.CurrentMode) == ShowModeState.SMode && changedValue == Globals.PACKAGE_ID) || needUnmute)
                {
                    UnresigterEventForAvoc();
                    AvocSettingForHome(1);

                    needUnmute = false;
                }
            }
        }

        /// <summary>
        /// The needUnmute argument is stored only when a new registration is made; if a callback is
        /// already registered it is ignored. The immediate path does not remove an existing
        /// registration.
        /// </summary>
        internal void ResigterEventForAvoc(bool needUnmute = false, bool isStandby = false)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FULLSCREEN_APPID, out string fullscreenAppId);
            if (fullscreenAppId == Globals.PACKAGE_ID || isStandby)
            {
                AvocSettingForHome(1);
                return;
            }

            if (!vconfCallbackRegistered)
            {
                FSLogger.InfoC("register fullscreen_appid callback for Avoc");
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.FULLSCREEN_APPID, this);
                vconfCallbackRegistered = true;
                this.needUnmute = needUnmute;
            }
        }

        private void UnresigterEventForAvoc()
        {
            if (vconfCallbackRegistered)
            {
                FSLogger.InfoC("unregister fullscreen_appid callback for Avoc");
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FULLSCREEN_APPID, this);
                vconfCallbackRegistered = false;
            }
        }

        /// <summary>
        /// Only onoff 1 and 0 act; any other value just logs. force skips the mode check for 1, and
        /// skips both the first-boot check and the mode check for 0. Exceptions are logged and
        /// swallowed.
        /// </summary>
        private void AvocSettingForHome(int onoff, bool force = false)
        {
            try
            {
                FSLogger.ErrorC("AvocSettingForHome - %d1, %s1, %s2", onoff, FSLogger.GetEnumName(Page.CurrentState.CurrentMode), force ? "T" : "F");

                if (onoff == 1)
                {
                    if (CurrentSource == null)
                    {
                        using (ISourceControl check = TVServiceAPI.Instance().CreateSourceControl(Profile.TV, 0))
                        {
                            Source source = Source.UNKNOWN;
                            if (check.GetCurrentSourceInfo(ref source) == 1)
                            {
                                CurrentSource = source.ToString();
                            }

                            FSLogger.InfoC("current_source : %s1", CurrentSource);
                        }
                    }

                    if (Page.CurrentState.GetShowModeState(Page.CurrentState.CurrentMode) == ShowModeState.SMode || force)
                    {
                        // Ambient mode is set to 0 before the Avoc call.
                        Videoenhancer.CsVeSetAmbientMode(0);

                        bool pass = false;
                        // pass is set before AvocSetNewHome runs, so the loop below ends once the
                        // task starts, not when the call returns.
                        Task.Run(() =>
                        {
                            FSLogger.InfoC("call AvocSetNewHome(1)");
                            pass = true;
                            Avocd.AvocSetNewHome(onoff);
                        });

                        // Wait up to 100ms
                        int max = 10;
                        while (!pass && max > 0)
                        {
                            Task.Delay(10).Wait();
                            max -= 1;
                        }

                        // A remaining max of 10 means no wait was needed; 0 means all ten 10 ms
                        // waits ran out.
                        FSLogger.InfoC("end (wait=%d1)", max);
                    }
                }
                else if (onoff == 0)
                {
                    // The off path always drops the pending callback first, so a later fullscreen
                    // change cannot switch Avoc back on.
                    UnresigterEventForAvoc();

                    // Off is sent if forced, or if this is not the first-boot case and the mode is
                    // not S mode.
                    if (force || (!IgnoreAvocNewHomeOff() && !(Page.CurrentState.GetShowModeState(Page.CurrentState.CurrentMode) == ShowModeState.SMode)))
                    {
                        FSLogger.InfoC("call AvocSetNewHome(0)");
                        Avocd.AvocSetNewHome(onoff);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns true only when power is ON, IS_EDEN_LAUNCHED is 1, and either
        /// LAST_SERVICE_APP_BOOTING is 0 or the vconf string is empty. Example: 1, 2 and "" give
        /// true. pm is created once and reused.
        /// </summary>
        private bool IgnoreAvocNewHomeOff()
        {
            if (pm == null)
            {
                pm = new FSPowerManager();
            }

            if (pm.PowerState() == FSPowerManager.State.ON)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_EDEN_LAUNCHED, out int isLaunched);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LAST_SERVICE_APP_BOOTING, out int lastAppBooting);
                string wrtBooting = Vconf.GetString("db/volt/last_service_app_booting");

                //If first booting
                if (isLaunched == 1 && (lastAppBooting == 0 || string.IsNullOrEmpty(wrtBooting)))
                {
                    return true;
                }
            }

            return false;
        }

        internal void ExitFullHome(bool pause = true)
        {
            if (pause)
            {
                // A still-pending deferred "on" is applied now, before the background off call.
                if (vconfCallbackRegistered)
                {
                    UnresigterEventForAvoc();
                    AvocSettingForHome(1);
                }
            }

            // Set before Task.Run, so a ReapplyResolution issued right after sees the wait in
            // progress.
            waitingCheckResolution = true;
            Task.Run(() =>
            {
                if (pause)
                {
                    needCallResolution = Singleton<TVServiceController>.GetInstance().TrySetPanelMute(out bool pass, false);
                    // Pause path forces the off call past both the first-boot and mode checks.
                    AvocSettingForHome(0, true);
                }
                else
                {
                    needCallResolution = Singleton<TVServiceController>.GetInstance().TrySetPanelMute(out bool pass, true);
                    if (pass)
                    {
                        FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
                        {
                            PanelMute?.Invoke();
                        }, null);
                    }

                    AvocSettingForHome(0);
                }

                // Cleared after either branch so ReapplyResolution stops polling.
                waitingCheckResolution = false;
            });
        }

        internal void ReapplyResolution()
        {
            Task.Run(() =>
            {
                int i = 0;
                // Runs while i is at most WaitCount. With WaitCount 100, at most 101 polls (about
                // 10.1 s) run, and i ends at 101 only on timeout.
                while (waitingCheckResolution && (i <= WaitCount))
                {
                    Task.Delay(100).Wait();
                    i += 1;
                }

                if (i > WaitCount)
                {
                    FSLogger.ErrorC("[PanelMute Issue] System is too slow...");
                }

                FSLogger.ErrorC("needCallResolution = %s1 (wait:%d1)", i, needCallResolution ? "T" : "F");
                if (needCallResolution)
                {
                    Singleton<TVServiceController>.GetInstance().ReapplyResolution();
                }

                // Cleared so a later call does nothing until ExitFullHome sets it again.
                needCallResolution = false;
            });
        }
    }
}
