/*
 * Tracks whether settings menu items are enabled, keeping a cached flag per item and telling
 * registered listeners when it changes. Callers query the Settings service through FlagMenuEnable,
 * or through the throttled background UpdateMenuEnable. A result that differs from the cache
 * updates it and posts an event through FSEventManager; that event's handler reads the cached
 * value and calls OnChange on each listener still alive for that item. FlagMenuEnableCache answers
 * from the cache alone, and service queries are refused until Settings reports ready, which
 * WaitSettingServiceReady polls for before raising SettingsServiceReadyDoneEvent.
 */
using Tizen.Applications;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The constructor fills the cache and the listener table, so every listed id starts as enabled
    /// with no listeners.
    /// </summary>
    public sealed class CompSettingEnableChecker : Singleton<CompSettingEnableChecker>
    {
        /// <summary>
        /// This is in milliseconds. Once the polling loop has waited longer than this, it logs an
        /// error on each further poll but keeps waiting.
        /// </summary>
        private static readonly int SERVICE_READY_TIME_OUT = 30000;

        // For Cache
        public static readonly string PICTURE_MODE_MENU_ID = "picturemode";
        public static readonly string SOUND_MODE_MENU_ID = "sound-mode";
        public static readonly string EXTERNAL_SOUND_MODE_MENU_ID = "external-sound-mode";
        public static readonly string CAPTION_MENU_ID = "caption";
        public static readonly string SUBTITLE_MENU_ID = "subtitle";
        public static readonly string PIP_MENU_ID = "pip";
        public static readonly string NETWORK_MENU_ID = "network";
        public static readonly string AUDIO_LANGUAGE_DVB_MENU_ID = "audio-language-dvb-entry";
        public static readonly string AUDIO_LANGUAGE_ISDB_MENU_ID = "audio-language-isdb";

        public static readonly string GAME_MODE = "game-mode";
        public static readonly string GAME_MODE_AUTO = "game-mode-auto";
        public static readonly string GAME_MODE_SETTING = "game-mode-setting";

        public static readonly string AUDIO_FORMAT = "audio-format";
        public static readonly string OFF_TIMER = "offtimer1";
        public static readonly string SLEEP_TIMER = "sleeptimer";
        public static readonly string PICTURE_SIZE_MENU_ID = "htv-picturesize";
        public static readonly string PICTURE_SIZE_VIDEO = "picturesize-mode-video";
        public static readonly string PICTURE_SIZE_MYCONTENTS_VIDEO = "picturesize-mode-mycontent-video";
        public static readonly string PICTURE_SIZE_PHOTO = "219picture_size-photo";
        public static readonly string PICTURE_SIZE_MYCONTENTS_PHOTO = "219picture_size-mycontent-photo";

        public static readonly string EXTENAL_EQUALIZER = "wooferequalizer";
        public static readonly string TV_EQUALIZER = "equalizer";

        public static readonly string AUTO_MOTION = "picture-clarity-settings";
        public static readonly string COLOR_SPACE = "color-space";
        public static readonly string COLOR_TONE = "color-tone";
        public static readonly string CONTRAST_ENHANCER = "dynamic-contrast";
        public static readonly string BRIGHTNESS = "brightness";
        public static readonly string CONTRAST = "contrast";
        public static readonly string SHARPNESS = "sharpness";
        public static readonly string COLOR = "color";
        public static readonly string TINT = "tint";

        public static readonly string SOUND_OUTPUT = "soundoutput";

        public static readonly string ONTIMER_MENU_ID = "htv-ontimer";

        public static readonly string EYE_SAVER_MODE = "sm-eyesaver-mode";
        public static readonly string ZOOM_TO_FILL = "sm-zoom-to-fill";
        public static readonly string WIDE_GAMING = "sm-wide-gaming";
        public static readonly string ACTIVE_AMBIENT = "sm-active-ambient";

        /// <summary>
        /// This is evaluated on every read: when the model config flag is true it gives the htv id,
        /// otherwise the plain one. InitilizeKey stores the value read at construction as the cache
        /// key.
        /// </summary>
        public static string PICTURE_EXPERT_SETTING
        {
            get
            {
                bool isModelName2020OrLater = false;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MODEL_NAME_2020_OR_LATER, out isModelName2020OrLater);
                if(isModelName2020OrLater)
                {
                    return "htv-expert-settings";
                }
                return "expert-settings";
            }
        }

        public delegate void SettingsServiceReadyDone();
        /// <summary>
        /// It is raised once per WaitSettingServiceReady call, after a poll sees the service ready,
        /// and never if the service never becomes ready.
        /// </summary>
        public event SettingsServiceReadyDone SettingsServiceReadyDoneEvent;
        /// <summary>
        /// Holds the cached enable flag per known menu id. Its key set is fixed in InitilizeKey and
        /// decides which ids NotifyKeyChanged and FlagMenuEnableCache accept.
        /// </summary>
        private Dictionary<string, bool> menuItemKey = null;
        /// <summary>
        /// Listeners are held as weak references, so registering does not keep a listener alive.
        /// Each list starts null and is created on first registration.
        /// </summary>
        private Dictionary<string, List<WeakReference<IEnableListener>>> keyNotifier = new Dictionary<string, List<WeakReference<IEnableListener>>>();
        /// <summary>
        /// Counts the UpdateMenuEnable tasks started per id and not yet finished, kept between 0
        /// and 2. It is guarded by locking the dictionary itself.
        /// </summary>
        private Dictionary<string, int> enableMenuCount = new Dictionary<string, int>();

        public CompSettingEnableChecker() : base()
        {
            InitilizeKey();
        }
        public static bool IsReady()
        {
            return Settings.FlagServiceReady();
        }
        /// <summary>
        /// Returns at once: the async void helper keeps running, and any exception it hits is only
        /// logged.
        /// </summary>
        public void WaitSettingServiceReady()
        {
            WaitSettingServiceReadyAsync();
        }
        /// <summary>
        /// Readiness is checked only after each one-second delay, so even a service that is already
        /// ready fires the event after at least 1000 ms. For example, ready on the fifth poll gives
        /// waitTime 5000 and the event fires then; from the 31st poll (31000 &gt; 30000) each
        /// further poll also logs an error.
        /// </summary>
        private async void WaitSettingServiceReadyAsync()
        {
            try
            {
                int waitTime = 0;

                bool isServiceReady = false;
                while (!isServiceReady)
                {
                    await Task.Delay(1000);
                    waitTime += 1000;

                    isServiceReady = Settings.FlagServiceReady();
                    FSLogger.DebugC("Waiting Setting Service Ready: %d1", waitTime);

                    if(waitTime > SERVICE_READY_TIME_OUT)
                    {
                        FSLogger.ErrorC("Settings Service Ready WaitTime too long!");
                    }
                }

                SettingsServiceReadyDoneEvent?.Invoke();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// The return value says whether the query succeeded, not whether the item is visible; the
        /// answer is in menuVisible, which stays true when the service is not ready. Unlike
        /// FlagMenuEnable, it neither checks the factory rule nor touches the cache or listeners.
        /// </summary>
        public bool FlagMenuVisible(string menuId, out bool menuVisible)
        {
            FSLogger.DebugC("menuId : %s1", menuId);
            menuVisible = true;

            if (!IsReady())
            {
                FSLogger.DebugC("Settings Service is not ready");
                return false;
            }

            // CheckDeadlock wraps the blocking service call and is disposed on every exit path,
            // including the early returns inside it.
            using (new CheckDeadlock("FlagMenuVisible ID: " + menuId))
            {
                FSLogger.DebugC("menuId : %s1", menuId);
                try
                {
                    if (!Settings.GetItemPathVisible(menuId, out menuVisible))
                    {
                        FSLogger.ErrorC("Settings.GetItemPathVisible return false");
                        return false;
                    }
                }
                catch
                {
                    FSLogger.ErrorC("Settings.GetItemVisible got exception return false");
                    return false;
                }
            }
            FSLogger.DebugC("menuId : %s1 /visible : %s2", menuId, (menuVisible == true) ? "T" : "F");

            return true;
        }

        /// <summary>
        /// Returns true only for the expert-settings id, and only when expert settings are
        /// unsupported or the model is a 2020-or-later hotel model. For example, supported true and
        /// hotel false gives false, while supported true and hotel true gives true. It needs no
        /// ready service, which is why FlagMenuEnable checks it first. menuId must not be null,
        /// since Equals is called on it.
        /// </summary>
        public static bool IsItemDisabledInFactory(string menuId)
        {
            FSLogger.Debug("menuId : " + menuId);

            bool isExpertSettingSupported = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.EXPERT_SETTING_SUPPORTED, out isExpertSettingSupported);

            bool isHotelModel2020OrLater = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HOTEL_MODEL_2020_OR_LATER, out isHotelModel2020OrLater);

            if (menuId.Equals(PICTURE_EXPERT_SETTING) && (!isExpertSettingSupported ||  isHotelModel2020OrLater))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A factory-disabled item reports disabled and succeeds even before the service is ready,
        /// updating the cache on the way. Otherwise it returns false and leaves the cache alone
        /// when the service is not ready, or when the query returns false or throws. On success the
        /// result goes through NotifyKeyChanged, which may fire listeners.
        /// </summary>
        public bool FlagMenuEnable(string menuId, out bool menuEnable)
        {
            FSLogger.DebugC("menuId : %s1", menuId);
            menuEnable = true;

            if(IsItemDisabledInFactory(menuId))
            {
                menuEnable = false;
                FSLogger.Debug($"menuId : {menuId} /enable : {menuEnable}");
                NotifyKeyChanged(menuId, menuEnable);
                return true;
            }

            if (!IsReady())
            {
                FSLogger.DebugC("Settings Service is not ready");
                return false;
            }

            using (new CheckDeadlock("FlagMenuEnable ID: " + menuId))
            {
                try
                {
                    if (!Settings.GetItemPathEnable(menuId, out menuEnable))
                    {
                        FSLogger.ErrorC("Settings.GetItemPathEnable return false");
                        return false;
                    }
                }
                catch
                {
                    FSLogger.ErrorC("Settings.GetItemPathEnable got exception return false");
                    return false;
                }
            }
            FSLogger.DebugC("menuId : %s1 /enable : %s2", menuId, (menuEnable == true) ? "T" : "F");
            NotifyKeyChanged(menuId, menuEnable);

            return true;
        }

        /// <summary>
        /// Reads only the cache, never the service. An id that is not in the cache is logged and
        /// reported as enabled.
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
                FSLogger.DebugC("menuId : %s1, menuEnable : %s2", menuId, (menuEnable == true) ? "T" : "F");
            }
            catch (Exception e)
            {
                menuEnable = true;
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// Runs FlagMenuEnable on a background task and allows at most two tasks per id at once:
        /// one running and one waiting, so a change made after the first query began is still
        /// picked up. For example, three quick calls give counts 1 and 2, and the third call is
        /// dropped; when the first task ends the count falls to 1 and a new call is accepted again.
        /// </summary>
        public void UpdateMenuEnable(string menuId)
        {
            //Checking count to avoid doing queue for each menu.
            try
            {
                lock (enableMenuCount)
                {
                    int count = 0;
                    if(enableMenuCount.TryGetValue(menuId, out count))
                    {
                        if (count >= 2)
                        {
                            FSLogger.DebugC("queue already exist ignore it menuId: %s1", menuId);
                            return;
                        }
                        enableMenuCount[menuId]++;
                    }
                    else
                    {
                        enableMenuCount.Add(menuId, 1);
                    }
                    FSLogger.DebugC("menuId: %s1, count; %d1", menuId, enableMenuCount[menuId]);
                }
                FSParallelThread.Task((object o) =>
                {
                    bool menuEnable;
                    if (FlagMenuEnable(menuId, out menuEnable))
                        NotifyKeyChanged(menuId, menuEnable);
                    // The count drops whether or not the query succeeded, so a failing service
                    // does not block later updates. The clamp keeps the count from going below
                    // zero.
                    lock (enableMenuCount)
                    {
                        enableMenuCount[menuId]--;
                        if(enableMenuCount[menuId] < 0)
                        {
                            enableMenuCount[menuId] = 0;
                        }
                        FSLogger.DebugC("FSParallelThread end menuId: %s1, count; %d1", menuId, enableMenuCount[menuId]);
                    }
                    return null;
                }, null, false, 5000);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// An event is sent only when the value differs from the cache, so repeated identical
        /// results notify no one. An unknown id throws inside the try and is only logged, so it is
        /// never cached. The cache is written before the event is posted, and the handler reads the
        /// cache rather than this argument.
        /// </summary>
        private void NotifyKeyChanged(string menuId, bool menuEnable)
        {
            try
            {
                if (!menuItemKey.ContainsKey(menuId))
                {
                    throw new Exception("Wrong ID: " + menuId);
                }
                if(menuItemKey[menuId] == menuEnable)
                {
                    FSLogger.DebugC("Same Status Skip!!");
                    return;
                }

                menuItemKey[menuId] = menuEnable;
                FSEventManager.Send(OnNotifyKeyChanged, new FSEventManager.Object(this, new object[] { menuId }));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        //boolean change notifier
        public bool RegisterEnableChanged(string key, IEnableListener handler)
        {
            // Only ids set up in InitilizeKey are accepted; any other id returns false.
            // Registering the same handler twice adds two entries, so it is then called twice per
            // change.
            FSLogger.DebugC("RegisterConfigBoolChanged key: %s1", key);
            if (!keyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (keyNotifier[key] == null)
            {
                keyNotifier[key] = new List<global::System.WeakReference<IEnableListener>>();
            }
            keyNotifier[key]?.Add(new WeakReference<IEnableListener>(handler));
            return true;
        }

        //boolean change notifier
        public bool UnregisterEnableChanged(string key, IEnableListener handler)
        {
            // Returns false if nothing was ever registered for the key. Otherwise it removes every
            // entry Ext.Get matches to the handler, then prunes the entries it reports as null.
            FSLogger.DebugC("UnregisterConfigBoolChanged key: %s1", key);
            if (!keyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (keyNotifier[key] == null)
            {
                FSLogger.DebugC("boolKeyNotifier already null!!");
                return false;
            }

            keyNotifier[key].RemoveAll(item => Ext.Get<IEnableListener>(item) == handler);
            keyNotifier[key].RemoveAll(item => Ext.Get<IEnableListener>(item) == null);
            return true;
        }

        /// <summary>
        /// The value is read from menuItemKey at delivery time, so after two quick changes both
        /// events pass the latest value. Live targets are copied out first, so a listener that
        /// unregisters inside OnChange does not change the list being walked. An exception from one
        /// listener is logged and skips the listeners after it.
        /// </summary>
        private void OnNotifyKeyChanged(FSEventManager.Object context)
        {
            try
            {
                string key = (string)context.param[0];
                FSLogger.DebugC("OnNotifyKeyChanged key: %s1 / value: %s2", key, (menuItemKey[key] == true) ? "T" : "F");

                if (keyNotifier[key] == null)
                {
                    FSLogger.DebugC("Notifier List is null");
                    return;
                }

                List<IEnableListener> NotifyList = new List<IEnableListener>();

                foreach (global::System.WeakReference<IEnableListener> item in keyNotifier[key])
                {
                    IEnableListener element;
                    item.TryGetTarget(out element);
                    if (element != null)
                    {
                        NotifyList.Add(element);
                    }
                }

                foreach (IEnableListener item in NotifyList) { 
                    using (new CheckTime($"NotifyKeyChanged : {item.GetType().Name}/ {item.GetType().Module}")) {
                        item.OnChange(key, menuItemKey[key]);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each id constant, including the current
        /// PICTURE_EXPERT_SETTING value, must differ from all the others. keyNotifier is filled
        /// from the same keys, so both tables always hold the same ids.
        /// </summary>
        private void InitilizeKey()
        {
            menuItemKey = new Dictionary<string, bool>();
            menuItemKey.Add(PICTURE_EXPERT_SETTING, true);
            menuItemKey.Add(PICTURE_MODE_MENU_ID, true);
            menuItemKey.Add(SOUND_MODE_MENU_ID, true);
            menuItemKey.Add(EXTERNAL_SOUND_MODE_MENU_ID, true);
            menuItemKey.Add(CAPTION_MENU_ID, true);
            menuItemKey.Add(SUBTITLE_MENU_ID, true);
            menuItemKey.Add(PIP_MENU_ID, true);
            menuItemKey.Add(NETWORK_MENU_ID, true);
            menuItemKey.Add(AUDIO_LANGUAGE_DVB_MENU_ID, true);
            menuItemKey.Add(AUDIO_LANGUAGE_ISDB_MENU_ID, true);
            menuItemKey.Add(GAME_MODE, true);
            menuItemKey.Add(GAME_MODE_AUTO, true);
            menuItemKey.Add(GAME_MODE_SETTING, true);
            menuItemKey.Add(AUDIO_FORMAT, true);
            menuItemKey.Add(OFF_TIMER, true);
            menuItemKey.Add(SLEEP_TIMER, true);
            menuItemKey.Add(PICTURE_SIZE_MENU_ID, true);
            menuItemKey.Add(PICTURE_SIZE_VIDEO, true);
            menuItemKey.Add(PICTURE_SIZE_MYCONTENTS_VIDEO, true);
            menuItemKey.Add(PICTURE_SIZE_PHOTO, true);
            menuItemKey.Add(PICTURE_SIZE_MYCONTENTS_PHOTO, true);
            menuItemKey.Add(EXTENAL_EQUALIZER, true);
            menuItemKey.Add(TV_EQUALIZER, true);
            menuItemKey.Add(AUTO_MOTION, true);
            menuItemKey.Add(COLOR_SPACE, true);
            menuItemKey.Add(COLOR_TONE, true);
            menuItemKey.Add(CONTRAST_ENHANCER, true);
            menuItemKey.Add(BRIGHTNESS, true);
            menuItemKey.Add(CONTRAST, true);
            menuItemKey.Add(SHARPNESS, true);
            menuItemKey.Add(COLOR, true);
            menuItemKey.Add(TINT, true);
            menuItemKey.Add(SOUND_OUTPUT, true);
            menuItemKey.Add(ONTIMER_MENU_ID, true);
            menuItemKey.Add(EYE_SAVER_MODE, true);
            menuItemKey.Add(ZOOM_TO_FILL, true);
            menuItemKey.Add(WIDE_GAMING, true);
            menuItemKey.Add(ACTIVE_AMBIENT, true);

            foreach (KeyValuePair<string, bool> item in menuItemKey)
            {
                keyNotifier.Add(item.Key, null);
            }
        }
    }
}
