/*
 * Subscribes to a set of vconf keys on construction and turns their changes into server-sync
 * requests, terms uploads, ambient-setting posts or removal of the art boot file. The constructor
 * records whether the lifestyle screen (the art app, or the art category page inside the csfs app)
 * is already showing. The fullscreen-app and page callbacks then watch for leaving that screen,
 * and on leaving they start a one-shot timer that requests a sync later, unless the screen has
 * come back by then. The timer and its lock are static and shared; the launched and atoken flags
 * belong to each instance. Dispose removes every subscription, including the atoken one added on
 * demand.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataVconfCallback : IDisposable
    {
        /// <summary>
        /// Delay in milliseconds before the deferred sync: 300000 ms is 300 s, or five minutes
        /// after leaving the lifestyle screen.
        /// </summary>
        private const int WaitingTimeOfServerSynchronization = 300000;

        /// <summary>
        /// These three ids define the lifestyle screen for IsLifeStyle: the art app in fullscreen,
        /// or the csfs app showing the art category page.
        /// </summary>
        private static readonly string artAppID = "org.tizen.art-app";
        private static readonly string csfsAppID = "com.quavilor.tv.csfs";
        private static readonly string artCategoryID = "d/art.category";

        /// <summary>
        /// Pending one-shot sync timer, null when none is armed. It is created and disposed only
        /// inside lockObj, because callbacks and the timer's own thread-pool callback both touch
        /// it.
        /// </summary>
        private static Timer serverSyncTimer = null;
        private static readonly object lockObj = new object();

        /// <summary>
        /// True while the atoken key is subscribed, so subscribing twice or unsubscribing an absent
        /// handler is avoided.
        /// </summary>
        private bool isNeedCheckAtoken = false;
        /// <summary>
        /// Whether the lifestyle screen was showing at the last observed change; a move from true
        /// to a non-lifestyle state is what arms the timer.
        /// </summary>
        private bool launched = false;

        /// <summary>
        /// Eagerly created shared instance; building it runs the constructor and so registers every
        /// vconf callback below.
        /// </summary>
        public static DataVconfCallback Instance { get; } = new DataVconfCallback();

        public DataVconfCallback()
        {
            string curAppId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            string curPage = Vconf.GetString("memory/eden/current_page");

            // Seeded from the current state so that leaving an already-open lifestyle screen after
            // start-up still arms the timer, even though no enter event was seen.
            launched = IsLifeStyle(curAppId, curPage);

            ArtLog.E($"launched : {launched} {curAppId} {curPage} ");

            Vconf.NotifyKeyChanged("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", DefaultDisclaimerAgreeChangedCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("db/homedatacontrol/disclaimeragrees", DisclaimerAgreeChangedCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("db/menu_widget/language", LanguageChangedCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("memory/appfw/current_fullscreen_appid", FullscreenAppChangedCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("memory/eden/current_page", EdenCurrentPageChangedCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("db/org.tizen.bleapp/added_mobile_keylist", MobileKeyListChangedCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("db/factory/factory_reset_count", ResetCountChangedCallback, IntPtr.Zero);
            // Both reset counters share one handler, so a change to either removes the art boot
            // file.
            Vconf.NotifyKeyChanged("db/factory/service_reset_count", ResetCountChangedCallback, IntPtr.Zero);
        }

        public void Dispose()
        {
            Vconf.IgnoreKeyChanged("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", DefaultDisclaimerAgreeChangedCallback);
            Vconf.IgnoreKeyChanged("db/homedatacontrol/disclaimeragrees", DisclaimerAgreeChangedCallback);
            Vconf.IgnoreKeyChanged("db/menu_widget/language", LanguageChangedCallback);
            Vconf.IgnoreKeyChanged("memory/appfw/current_fullscreen_appid", FullscreenAppChangedCallback);
            Vconf.IgnoreKeyChanged("memory/eden/current_page", EdenCurrentPageChangedCallback);
            Vconf.IgnoreKeyChanged("db/org.tizen.bleapp/added_mobile_keylist", MobileKeyListChangedCallback);
            Vconf.IgnoreKeyChanged("db/factory/factory_reset_count", ResetCountChangedCallback);
            Vconf.IgnoreKeyChanged("db/factory/service_reset_count", ResetCountChangedCallback);

            UnregisterAtokenCallback();
        }

        /// <summary>
        /// Adds the atoken subscription once; further calls while it is active do nothing.
        /// AtokenChangedCallback drops it after the first non-empty token, so a later call can
        /// register it again.
        /// </summary>
        public void RegisterAtokenCallback()
        {
            ArtLog.E($"+ {isNeedCheckAtoken}");
            if (isNeedCheckAtoken == false)
            {
                Vconf.NotifyKeyChanged("db/comss/atoken", AtokenChangedCallback, IntPtr.Zero);
                isNeedCheckAtoken = true;
            }
        }

        private void UnregisterAtokenCallback()
        {
            ArtLog.E($"+ {isNeedCheckAtoken}");
            if (isNeedCheckAtoken == true)
            {
                Vconf.IgnoreKeyChanged("db/comss/atoken", AtokenChangedCallback);
                isNeedCheckAtoken = false;
            }
        }

        /// <summary>
        /// Reads the agreement as an integer from the changed node. Only a value of 1 acts, and
        /// Frame TVs with the Chinese locale return before that check.
        /// </summary>
        private void DefaultDisclaimerAgreeChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            int value = Vconf.KeynodeGetInt(ref keyNode);

            ArtLog.E($"[ArtVconfCallback] Default discalimer agreement is changed. value: {value}");

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame
                && SystemInfoUtil.GetLocalSet() == Tizen.TV.System.Config.SystemInfoLocaletE.SYSTEM_INFO_LOCALE_CHN)
            {
                ArtLog.E("Don't support Art store in China");
                return;
            }

            // On agreement the server sync wait timer is dropped, an immediate sync is requested,
            // and ambient settings are posted with (false, true).
            if (value == 1)
            {
                ServerManager.Instance.DisposeServerSyncWaitTimer();
                DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.None));
                AmbientSettingPostControl.Instance.PostAmbientSetting(false, true);
            }
        }

        /// <summary>
        /// Any change to the agreement string, even an empty one, sends the terms on Frame TVs; the
        /// value itself is only logged.
        /// </summary>
        private void DisclaimerAgreeChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            string value = Vconf.KeynodeGetStr(ref keyNode);

            ArtLog.E("[ArtVconfCallback] discalimer agreement is changed. value: " + value);

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                ServerManager.Instance.RequestCommand(new ServerPutTermsCommand());
            }
        }

        /// <summary>
        /// The token is read again from vconf rather than from the node. Only a successful,
        /// non-empty read syncs and removes the subscription, so empty tokens or failed reads keep
        /// it waiting for the next change.
        /// </summary>
        private void AtokenChangedCallback(IntPtr node, IntPtr userData)
        {
            ArtLog.E("[ArtVconfCallback] atoken is changed");

            if (VconfKeyUtil.GetVconfString("db/comss/atoken", out string value) && string.IsNullOrEmpty(value) == false)
            {
                DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.None));
                UnregisterAtokenCallback();
            }
        }

        /// <summary>
        /// The new language goes to the sync command as its third argument; a null or empty value
        /// requests nothing.
        /// </summary>
        private void LanguageChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            string value = Vconf.KeynodeGetStr(ref keyNode);

            ArtLog.E("[ArtVconfCallback] language is changed. value: " + value);

            if (string.IsNullOrEmpty(value) == false)
            {
                DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.None, null, value));
            }
        }

        /// <summary>
        /// The node carries only the new fullscreen app id, so the current page is read straight
        /// from vconf before deciding.
        /// </summary>
        private void FullscreenAppChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            string curAppId = Vconf.KeynodeGetStr(ref keyNode);
            string curPage = Vconf.GetString("memory/eden/current_page");

            HandleServerSync(curAppId, curPage);
        }

        /// <summary>
        /// Mirror of the fullscreen handler: the node gives the page, and the app id is read from
        /// vconf.
        /// </summary>
        private void EdenCurrentPageChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            string curPage = Vconf.KeynodeGetStr(ref keyNode);
            string curAppId = Vconf.GetString("memory/appfw/current_fullscreen_appid");

            HandleServerSync(curAppId, curPage);
        }

        /// <summary>
        /// Every change posts ambient settings with (true, false); the key list value is only
        /// logged.
        /// </summary>
        private void MobileKeyListChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            string value = Vconf.KeynodeGetStr(ref keyNode);

            ArtLog.I("[ArtVconfCallback] mobile key list is changed. value : " + value);

            AmbientSettingPostControl.Instance.PostAmbientSetting(true, false);
        }

        /// <summary>
        /// The file check and delete are registered as an FSLazyThread job instead of running
        /// inside the callback; afterwards the job logs whether the file still exists.
        /// </summary>
        private void ResetCountChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref keyNode);

            ArtLog.E("(" + name + ") is changed.");
            FSLazyThread.RegisterJob((object o) =>
            {
                if (System.IO.File.Exists(Config.Path.ArtBootFilePath))
                {
                    ArtLog.E(" Remove art boot file ");
                    System.IO.File.Delete(Config.Path.ArtBootFilePath);
                }
                ArtLog.E($"ArtBoot Exists({System.IO.File.Exists(Config.Path.ArtBootFilePath)})");
            }, null);
        }
        /// <summary>
        /// Runs on a thread-pool thread when the wait expires. It clears the timer first so a later
        /// exit can arm a new one, then re-reads vconf and syncs only if the lifestyle screen is
        /// not showing at that moment.
        /// </summary>
        private static void OnServerSyncCallback(object state)
        {
            CancelServerSyncTimer();

            if (IsLifeStyle() == false)
            {
                DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.None));
            }
        }

        private static bool IsLifeStyle(string appid, string page)
        {
            // Example: "org.tizen.art-app" with any page gives true; the csfs app with page
            // "d/art.category" gives true; the csfs app on another page, or a null id, gives
            // false.
            return appid == artAppID || (appid == csfsAppID && page == artCategoryID);
        }

        /// <summary>
        /// Same test as the private overload but reads both keys live, for callers that have no
        /// node values.
        /// </summary>
        public static bool IsLifeStyle()
        {
            string curAppId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            string curPage = Vconf.GetString("memory/eden/current_page");

            bool ret = IsLifeStyle(curAppId, curPage);

            ArtLog.E($"ret({ret}) / fullscreenAppID({curAppId}), edenCurrentPage({curPage}) ");

            return ret;
        }

        /// <summary>
        /// Entering the lifestyle screen sets launched and cancels a pending sync. Leaving it while
        /// launched arms the timer and clears launched, so later non-lifestyle changes arm nothing.
        /// A non-lifestyle change while launched is false does nothing.
        /// </summary>
        private void HandleServerSync(string appid, string page)
        {
            ArtLog.E(appid + " " + page);

            if (IsLifeStyle(appid, page))
            {
                launched = true;

                CancelServerSyncTimer();
            }
            else if (launched == true)
            {
                // On Frame TVs, moving to the mycontents app clears launched without arming the
                // timer, so that exit triggers no sync.
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame && appid.Equals("com.quavilor.tv.mycontents"))
                {
                    ArtLog.E("Lifestyle App or Page -> My Content App");

                    launched = false;
                    return;
                }

                ArtLog.E($"server sync wait... ({WaitingTimeOfServerSynchronization})ms");

                lock (lockObj)
                {
                    // Only one timer at a time: one that is already pending keeps its original
                    // deadline rather than being restarted.
                    if (serverSyncTimer == null)
                    {
                        int waiting_time = WaitingTimeOfServerSynchronization;
                        // A period of Timeout.Infinite makes the timer fire once.
                        serverSyncTimer = new Timer(OnServerSyncCallback, null, waiting_time, Timeout.Infinite);
                    }
                }

                launched = false;
            }
        }

        /// <summary>
        /// Does nothing when no timer is pending; both the enter path and the timer callback call
        /// it.
        /// </summary>
        private static void CancelServerSyncTimer()
        {
            lock (lockObj)
            {
                if (serverSyncTimer != null)
                {
                    ArtLog.E("Cancel server sync timer");
                    serverSyncTimer.Dispose();
                    serverSyncTimer = null;
                }
            }
        }
    }
}
