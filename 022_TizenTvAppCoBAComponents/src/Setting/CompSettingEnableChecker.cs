/*
 * Tracks the enable state of three game-mode menu items against the Settings service and notifies
 * weakly held listeners when a cached value changes. On success, FlagMenuEnable passes the fetched
 * value to NotifyKeyChanged. That updates menuItemKey and, only when the value differs, posts
 * OnNotifyKeyChanged through FSEventManager, which calls OnChange on each listener still alive.
 * UpdateMenuEnable runs the fetch on a parallel thread, allowing at most two pending fetches per
 * item. FlagMenuEnableCache reads the cache without the service. Only keys set up by InitilizeKey
 * are accepted.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public interface IEnableListener
    {
        /// <summary>
        /// Receives the item id and the cached enable value read when the posted notification runs.
        /// </summary>
        void OnChange(string itemId, bool enable);
    }

    public sealed class CompSettingEnableChecker : Singleton<CompSettingEnableChecker>
    {
        public static readonly string GAME_MODE = "game-mode";
        public static readonly string GAME_MODE_AUTO = "game-mode-auto";
        public static readonly string GAME_MODE_SETTING = "game-mode-setting";

        /// <summary>
        /// In milliseconds. Going past it only logs an error; the wait does not stop.
        /// </summary>
        private static readonly int SERVICE_READY_TIME_OUT = 30000;
        public delegate void SettingsServiceReadyDone();
        public event SettingsServiceReadyDone SettingsServiceReadyDoneEvent;

        /// <summary>
        /// Cache of the last known enable state per item, filled by InitilizeKey in the
        /// constructor. Its keys define which ids every other method accepts.
        /// </summary>
        private Dictionary<string, bool> menuItemKey = null;
        /// <summary>
        /// Each list starts as null and is created on the first registration for that key.
        /// </summary>
        private Dictionary<string, List<WeakReference<IEnableListener>>> keyNotifier = new Dictionary<string, List<WeakReference<IEnableListener>>>();
        /// <summary>
        /// Number of queued or running UpdateMenuEnable fetches per item, guarded by locking the
        /// dictionary itself.
        /// </summary>
        private Dictionary<string, int> enableMenuCount = new Dictionary<string, int>();

        public CompSettingEnableChecker()
        {
            InitilizeKey();
        }

        public bool IsReady()
        {
            return Settings.FlagServiceReady();
        }

        public void WaitSettingServiceReady()
        {
            // Returns at once because the async method is not awaited. Callers learn of readiness
            // only through SettingsServiceReadyDoneEvent.
            WaitSettingServiceReadyAsync();
        }

        private async void WaitSettingServiceReadyAsync()
        {
            try
            {
                int waitTime = 0;
                bool isServiceReady = false;

                while (!isServiceReady)
                {
                    // Polls once per second, so waitTime counts whole seconds slept. If the
                    // service is ready at the fifth poll, waitTime is 5000.
                    await global::System.Threading.Tasks.Task.Delay(1000);
                    waitTime += 1000;
                    isServiceReady = Settings.FlagServiceReady();

                    FSLogger.Debug($"Waiting Setting Service Ready: {waitTime}");

                    // This is first true at 31000, and from then on the error is logged on every
                    // further poll.
                    if (waitTime > SERVICE_READY_TIME_OUT)
                    {
                        FSLogger.Error("Settings Service Ready WaitTime too long!");
                    }
                }
                // Raised once readiness is seen. Subscribers added after this point are never
                // called.
                SettingsServiceReadyDoneEvent?.Invoke();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The return value tells whether the service answered. On any failure, menuVisible stays
        /// true. The enable cache is not touched.
        /// </summary>
        public bool FlagMenuVisible(string menuId, out bool menuVisible)
        {
            FSLogger.Debug("menuId : " + menuId);
            menuVisible = true;
            if (!IsReady())
            {
                FSLogger.Debug("Settings Service is not ready");
                return false;
            }
            using (new CheckDeadlock($"{"FlagMenuVisible ID: " + menuId}"))
            {
                FSLogger.Debug("menuId : " + menuId);
                try
                {
                    if (!Settings.GetItemPathVisible(menuId, out menuVisible))
                    {
                        FSLogger.Error("Settings.GetItemPathVisible return false");
                        return false;
                    }
                }
                catch
                {
                    FSLogger.Error("Settings.GetItemVisible got exception return false");
                    return false;
                }
            }
            FSLogger.Debug($"menuId : {menuId} /visible : {menuVisible}");
            return true;
        }

        /// <summary>
        /// Like FlagMenuVisible, but a successful read also goes to NotifyKeyChanged, so ids
        /// missing from menuItemKey log an exception there.
        /// </summary>
        public bool FlagMenuEnable(string menuId, out bool menuEnable)
        {
            FSLogger.Debug("menuId : " + menuId);
            menuEnable = true;
            if (!IsReady())
            {
                FSLogger.Debug("Settings Service is not ready");
                return false;
            }

            using (new CheckDeadlock($"{"FlagMenuEnable ID: " + menuId}"))
            {
                try
                {
                    if (!Settings.GetItemPathEnable(menuId, out menuEnable))
                    {
                        FSLogger.Error("Settings.GetItemPathEnable return false");
                        return false;
                    }
                }
                catch
                {
                    FSLogger.Error("Settings.GetItemPathEnable got exception return false");
                    return false;
                }
            }

            FSLogger.Debug($"menuId : {menuId} /enable : {menuEnable}");
            NotifyKeyChanged(menuId, menuEnable);
            return true;
        }

        /// <summary>
        /// An id that is not tracked is logged and reported as enabled (true).
        /// </summary>
        public void FlagMenuEnableCache(string menuId, out bool menuEnable)
        {
            try
            {
                if (!menuItemKey.ContainsKey(menuId))
                {
                    throw new Exception("Wrong ID: " + menuId);
                }
                menuEnable = menuItemKey[menuId];
                FSLogger.Debug($"menuId : {menuId}, menuEnable : {menuEnable}");
            }
            catch (Exception e)
            {
                menuEnable = true;
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Limits work per item to two pending fetches. For example, three quick calls take the
        /// count to 1, then 2, and the third is dropped. When a fetch ends, the count falls back to
        /// 1.
        /// </summary>
        public void UpdateMenuEnable(string menuId)
        {
            try
            {
                lock (enableMenuCount)
                {
                    int countOfWorkerThread;
                    if (enableMenuCount.TryGetValue(menuId, out countOfWorkerThread))
                    {
                        if (countOfWorkerThread >= 2)
                        {
                            FSLogger.Debug("queue already exist ignore it menuId: " + menuId);
                            return;
                        }

                        enableMenuCount[menuId]++;
                    }
                    else
                    {
                        enableMenuCount.Add(menuId, 1);
                    }
                    FSLogger.Debug($"menuId: {menuId}, count; {enableMenuCount[menuId]}");
                }

                FSParallelThread.Task((object o) =>
                                {
                                    bool flag;
                                    bool fetched = FlagMenuEnable(menuId, out flag);
                                    // FlagMenuEnable has already sent this value to
                                    // NotifyKeyChanged, so this call usually finds the cache equal
                                    // and returns early.
                                    if (fetched) NotifyKeyChanged(menuId, flag);

                                    lock (enableMenuCount)
                                    {
                                        FSLogger.Debug($"FSParallelThread start menuId: {menuId}, count; {enableMenuCount[menuId]}");
                                        // Decremented whether or not the fetch succeeded, and
                                        // clamped at zero so the count cannot go negative.
                                        enableMenuCount[menuId]--;
                                        if (enableMenuCount[menuId] < 0)
                                        {
                                            enableMenuCount[menuId] = 0;
                                        }
                                        FSLogger.Debug($"FSParallelThread end menuId: {menuId}, count; {enableMenuCount[menuId]}");
                                    }
                                    return null;
                                }, null, false, 5000);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void NotifyKeyChanged(string menuId, bool menuEnable)
        {
            try
            {
                if (!menuItemKey.ContainsKey(menuId))
                {
                    throw new Exception("Wrong ID: " + menuId);
                }

                // Notifies only on a real change. Because every item starts true, a first fetch
                // that returns true sends no notification.
                if (menuItemKey[menuId] == menuEnable)
                {
                    FSLogger.Debug("Same Status Skip!!");
                    return;
                }

                // The cache is updated before posting. The callback reads menuItemKey when it
                // runs, so it may deliver a newer value than this one.
                menuItemKey[menuId] = menuEnable;

                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(OnNotifyKeyChanged), new FSEventManager.Object(this, menuId));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Only the three tracked keys are accepted. Adding the same handler twice is not checked,
        /// so it would be called twice. Listeners are held weakly, so the caller must keep them
        /// alive to keep receiving changes.
        /// </summary>
        public bool RegisterEnableChanged(string key, IEnableListener handler)
        {
            FSLogger.Debug("RegisterConfigBoolChanged key: " + key);

            if (!keyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            if (keyNotifier[key] == null)
            {
                keyNotifier[key] = new List<WeakReference<IEnableListener>>();
            }

            keyNotifier[key]?.Add(new WeakReference<IEnableListener>(handler));
            return true;
        }

        /// <summary>
        /// Returns false when the key is unknown or has never had a listener. Otherwise it removes
        /// every entry for the handler and also prunes entries whose targets have been collected.
        /// </summary>
        public bool UnregisterEnableChanged(string key, IEnableListener handler)
        {
            FSLogger.Debug("UnregisterConfigBoolChanged key: " + key);

            if (keyNotifier.ContainsKey(key) && keyNotifier[key] == null)
            {
                FSLogger.Debug("boolKeyNotifier already null!!");
                return false;
            }

            if (!keyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            keyNotifier[key].RemoveAll(item => item.Get() == handler);
            keyNotifier[key].RemoveAll(item => item.Get() == null);

            return true;
        }

        /// <summary>
        /// Runs from the FSEventManager post with the item id as its first parameter.
        /// </summary>
        private void OnNotifyKeyChanged(FSEventManager.Object context)
        {
            try
            {
                string key = (string)context.param[0];

                FSLogger.Debug($"OnNotifyKeyChanged key: {key} / value: {menuItemKey[key]}");

                if (keyNotifier[key] == null)
                {
                    FSLogger.Debug("Notifier List is null");
                    return;
                }
                // Collects the live targets first, so the calls below do not walk the
                // weak-reference list directly.
                List<IEnableListener> handlers = new List<IEnableListener>();

                foreach (WeakReference<IEnableListener> item in keyNotifier[key])
                {
                    IEnableListener reference = null;
                    item.TryGetTarget(out reference);
                    if (reference != null)
                    {
                        handlers.Add(reference);
                    }
                }

                foreach (var handler in handlers)
                {
                    // Each listener call is wrapped in CheckTime, labelled with the handler's type
                    // and module.
                    using (new CheckTime($"NotifyKeyChanged : {handler.GetType().Name}/ {handler.GetType().Module}"))
                    {
                        handler.OnChange(key, menuItemKey[key]);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void InitilizeKey()
        {
            // Every item starts enabled. This also fixes the set of ids accepted by the cache,
            // notify and register methods.
            menuItemKey = new Dictionary<string, bool>
            {
                { GAME_MODE, true },
                { GAME_MODE_AUTO, true },
                { GAME_MODE_SETTING, true }
            };

            foreach (var item in menuItemKey)
            {
                // Adds a null placeholder so RegisterEnableChanged can tell valid keys from
                // unknown ones.
                keyNotifier.Add(item.Key, null);
            }
        }
    }
}
