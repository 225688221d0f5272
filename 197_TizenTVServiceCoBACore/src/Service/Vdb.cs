using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Receives the changes of the Vdb values it registered for.
    /// </summary>
    public interface IChangeValue
    {
        void OnChangeValue(Vdb.IntegerKey key, int value);

        void OnChangeValue(Vdb.StringKey key, string value);

        void OnChangeValue(string key, object value);
    }

    /// <summary>
    /// The process's shared values: integers and strings under the known keys, objects under
    /// custom string keys. Setting a value tells the listeners registered for its key.
    /// </summary>
    public sealed class Vdb : Singleton<Vdb>
    {
        public enum IntegerKey
        {
            /// <summary>1 once the core has handled its first events after start.</summary>
            Idle,
            FocusMove,
            ChangeAppLayer,
            TriggerSmartHubReset,
            SIDEBAR_SERVICE_STATUS,
            TUNER_LIVE_IS_SHOWN,
            Trailer_Play_Duration_In_Sec,
            GuiLog,
            COREAPP_HIDDEN,
            // Older names of the same values.
            PM_INT_Idle_Key = Idle,
            COREAPP_READY = Idle,
            CHANGEAPPLIST = ChangeAppLayer,
        }

        public enum StringKey
        {
            /// <summary>The app that sent the last app control.</summary>
            CallerAppId,
            /// <summary>The extra data of the last app control, as JSON.</summary>
            AppControlData,
            AppControlReplyData,
            BixbySetFocusCompID,
            SetFocusCompID,
            coba_vdb_bixby_set_focus_on,
            LaunchRequestCaller,
            REQUEST_RESET,
            STRING_CONTEXT_AWARE,
            LAST_FOCUS_INFO,
            LAUNCHER_PARAMETERS,
            ExternalAppProperty,
            CallerAppStaticInfo,
            CallerAppIdForPictureSetup,
            HOTEL_CALLER_APPID,
            HOTEL_MOBILE_CONNECTION_GUIDE_DATA,
            hotelRunningApp,
            ArtAppAppControl,
            SndOutActivitySpeakerListCallerAppID,
            SndOutActivitySpeakerListDataFromMultiRoom,
            APP_LAUNCHER_ID,
            /// <summary>The app whose next launch the PC-on-screen presentation (045) skips; cleared on pause.</summary>
            SkipApp,
            // Other names under which parts read the same two values.
            CALLER_APPID = CallerAppId,
            CALLER_APP_ID = CallerAppId,
            CALLER_APPLICATION_ID = CallerAppId,
            CallAppId = CallerAppId,
            AppId = CallerAppId,
            LAUNCH_APP_ID = CallerAppId,
            LAUNCH_EXTERNAL_APP = AppControlData,
            APP_CONTROL_DATA = AppControlData,
            CONTROL_DATA = AppControlData,
            AppControl = AppControlData,
            LAUNCH_APP_CONTROL = AppControlData,
            CallerAppAppControlData = AppControlData,
        }

        /// <summary>The name the PC-on-screen presentation (045) gives StringKey.SkipApp.</summary>
        public const StringKey STR_SKIP_APP = StringKey.SkipApp;

        private readonly Dictionary<IntegerKey, int> integers = new Dictionary<IntegerKey, int>();
        private readonly Dictionary<StringKey, string> strings = new Dictionary<StringKey, string>();
        private readonly Dictionary<string, object> customs = new Dictionary<string, object>();
        private readonly Dictionary<object, List<IChangeValue>> listeners = new Dictionary<object, List<IChangeValue>>();

        private Vdb()
        {
        }

        /// <summary>0 until set.</summary>
        public int Data(IntegerKey key)
        {
            lock (integers)
            {
                return integers.TryGetValue(key, out int value) ? value : 0;
            }
        }

        /// <summary>null until set.</summary>
        public string Data(StringKey key)
        {
            lock (strings)
            {
                return strings.TryGetValue(key, out string value) ? value : null;
            }
        }

        public object DataCustomKey(string key)
        {
            lock (customs)
            {
                return customs.TryGetValue(key, out object value) ? value : null;
            }
        }

        public void Set(IntegerKey key, int value)
        {
            lock (integers)
            {
                integers[key] = value;
            }
            Listeners(key).ForEach(l => l.OnChangeValue(key, value));
        }

        public void Set(StringKey key, string value)
        {
            lock (strings)
            {
                strings[key] = value;
            }
            Listeners(key).ForEach(l => l.OnChangeValue(key, value));
        }

        public void SetCustomKey(string key, object value)
        {
            lock (customs)
            {
                customs[key] = value;
            }
            Listeners(key).ForEach(l => l.OnChangeValue(key, value));
        }

        public void RegisterListener(IntegerKey key, IChangeValue listener)
        {
            Register(key, listener);
        }

        public void RegisterListener(StringKey key, IChangeValue listener)
        {
            Register(key, listener);
        }

        public void RegisterListener(string key, IChangeValue listener)
        {
            Register(key, listener);
        }

        public void UnregisterListener(IntegerKey key, IChangeValue listener)
        {
            Unregister(key, listener);
        }

        public void UnregisterListener(StringKey key, IChangeValue listener)
        {
            Unregister(key, listener);
        }

        public void UnregisterListener(string key, IChangeValue listener)
        {
            Unregister(key, listener);
        }

        /// <summary>
        /// The home was hidden: the request that showed it (its caller and app-control data) is
        /// over, so those values are cleared.
        /// </summary>
        public void ResetOnHide()
        {
            lock (strings)
            {
                strings.Remove(StringKey.CallerAppId);
                strings.Remove(StringKey.AppControlData);
            }
        }

        private void Register(object key, IChangeValue listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(key, out var list))
                {
                    listeners[key] = list = new List<IChangeValue>();
                }
                if (!list.Contains(listener))
                {
                    list.Add(listener);
                }
            }
        }

        private void Unregister(object key, IChangeValue listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(key, out var list))
                {
                    list.Remove(listener);
                }
            }
        }

        /// <summary>A copy, so that a listener may (un)register while it is told.</summary>
        private List<IChangeValue> Listeners(object key)
        {
            lock (listeners)
            {
                return listeners.TryGetValue(key, out var list) ? new List<IChangeValue>(list) : new List<IChangeValue>();
            }
        }
    }
}
