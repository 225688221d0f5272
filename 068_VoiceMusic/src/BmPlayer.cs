/*
 * Helpers for the separate bmplayer app and the device state it depends on: Bluetooth music
 * connection through system settings, a feature flag, and the last sound-mirroring device. SendKey
 * forwards remote keys to bmplayer. It sends "exit" as an app-control launch request and every
 * other key as a Bundle over the message port. BtMusicStateEvent wraps a system-settings change
 * callback. It registers when the first handler is added and unregisters after the last is
 * removed. Each notification carries a freshly read IsMusicBtConnected result.
 */
using System;
using System.Text;
using JLinq=Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using TTS = Tizen.TV.System.Information;
using Config = Tizen.TV.System.Config;
using TV_Vconf = Tizen.TV.System.Vconf;

namespace VoiceMusic
{
    public class BmPlayer
    {
        /// <summary>
        /// Event data carrying the connection state read at the moment of notification.
        /// </summary>
        public class BtMusicState : EventArgs
        {
            public bool IsConnected { get; set; }

            public override string ToString()
            {
                return $"IsConnected:{IsConnected.ToString()}";
            }
        }
        
        /* TV_BT_MUSIC_STATE */
        private const TTS.SystemSettingsKey MusicBtConnectedKey = TTS.SystemSettingsKey.MusicActivatedProfile;
        /// <summary>
        /// Kept in a static field so the delegate stays alive while registered with native system
        /// settings.
        /// </summary>
        private static TTS.system_settings_changed_cb m_btMusicStateCallback;
        private static EventHandler<BtMusicState> m_btMusicStateEvent;

        /// <summary>
        /// The key argument is ignored and the setting is queried again, so IsConnected reflects
        /// the value at the time handlers run.
        /// </summary>
        private static void OnBtMusicStateChanged(TTS.SystemSettingsKey key, IntPtr userData)
        {
            try
            {
                if (m_btMusicStateEvent != null)
                {
                    BtMusicState sBtMusicState = new BtMusicState();
                    sBtMusicState.IsConnected = IsMusicBtConnected();
                    m_btMusicStateEvent(null, sBtMusicState);
                }
            }
            catch (System.Exception e)
            {
                Dbg.Error($"exception:{e}");
            }
        }

        public static event EventHandler<BtMusicState> BtMusicStateEvent
        {
            add
            {
                // Registration depends on the event field being null, so it happens only for the
                // first handler.
                if (m_btMusicStateEvent == null)
                {
                    m_btMusicStateCallback += new TTS.system_settings_changed_cb(OnBtMusicStateChanged);
                    TTS.SystemSettings.SetChangedCb(MusicBtConnectedKey, m_btMusicStateCallback, IntPtr.Zero);
                }
                m_btMusicStateEvent += value;
            }
            remove
            {
                m_btMusicStateEvent -= value;
                // UnsetChangedCb takes only the key, so it drops this key's registration as a
                // whole.
                if (m_btMusicStateEvent == null && m_btMusicStateCallback != null)
                {
                    TTS.SystemSettings.UnsetChangedCb(MusicBtConnectedKey);
                    m_btMusicStateCallback -= new TTS.system_settings_changed_cb(OnBtMusicStateChanged);
                }
            }
        }

        #region FMS
        /// <summary>
        /// Not cached: every call reads the feature again, and a read failure yields false.
        /// </summary>
        public static bool IsFmsBmplayerMusicWallSupport()
        {
            string featureName = "com.quavilor/featureconf/bmplayer.musicwall_support";
            bool featureValue = false;
            try
            {
                featureValue = Config.system_info.GetCustomBoolean(featureName);
            }
            catch (System.Exception)
            {
                Dbg.Warn($"failed to read:{featureName}");
            }

            Dbg.Info($"isBmplayerMusicWallSupport:{featureValue.ToString()}");
            return featureValue;
        }
        #endregion

        public const string BMPlayerPackageId = "org.tizen.bmplayer";
        public const string BMPlayerAppId = "org.tizen.bmplayer";
        /// <summary>
        /// Only the exact string "None" means disconnected; any other value, including empty or
        /// null, counts as connected.
        /// </summary>
        public static bool IsMusicBtConnected()
        {
            string deviceName;
            TTS.SystemSettings.GetValueString(MusicBtConnectedKey, out deviceName);
            if (deviceName == "None")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: an empty name is dropped, then a KeyName of exactly "LongPlay"
        /// (case-sensitive) is dropped. Only after that is the lowercased name used.
        /// </summary>
        public static void SendKey(KeyEventArgs kea)
        {
            if (string.IsNullOrEmpty(kea.KeyName))
            {
                Dbg.Warn($"Wrong s.KeyName argument IsNullOrEmpty");
                return;
            }

            if (kea.KeyName == "LongPlay")
            {
                Dbg.Info($"Do not sent LongPlay to bmplayer");
                return;
            }

            try
            {
                string keyName = kea.KeyNameLower;

                // "exit" goes out as a launch request with a "cmd" extra; all other keys go as a
                // Bundle with a "cmd" item to the remote port "BmPlayer_inPort".
                if (keyName != "exit")
                {
                    using (Bundle b = new Bundle())
                    {
                        b.AddItem("cmd", keyName);
                        string REMOTE_PORT = "BmPlayer_inPort";
                        Dbg.Info($"messagePort.Send() before  keyName:{keyName}");
                        HmpMessagePort.GetInstance().Send(b, BMPlayerAppId, REMOTE_PORT);
                        Dbg.Info($"messagePort.Send() done");
                    }
                }
                else
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = BMPlayerAppId;
                    appControl.ExtraData.Add("cmd", keyName);
                    Dbg.Info($"cmd:[{Dbg.ToString(appControl)}]");
                    AppControl.SendLaunchRequest(appControl);
                    Dbg.Info($"SendLaunchRequest() done");
                }
            }
            catch (System.Exception e)
            {
                Dbg.Error($"exception:{e}");
            }
        }
        #region BmPlayer soundmirroring support
        /// <summary>
        /// Expects a JSON object with a "name" field, e.g. {"name":"Speaker"} sets deviceName to
        /// "Speaker". deviceName is assigned only on success; otherwise it is left as passed and
        /// false is returned.
        /// </summary>
        public static bool GetSoundMirroringDeviceInfo(ref string deviceName)
        {
            string sSoundMirroringDevice = TV_Vconf.GetString("db/btapp/last_soundmirroring_dev");
            if (string.IsNullOrEmpty(sSoundMirroringDevice) == true)
                return false;
            Dbg.Info($"last soundmirroring device :{sSoundMirroringDevice}");
            try
            {
                JLinq.JToken token = JLinq.JObject.Parse(sSoundMirroringDevice).GetValue("name");
                if (token != null)
                {
                    deviceName = token.ToString();
                    Dbg.Info($"deviceName:{deviceName}");
                    return true;
                }
            }
            catch (System.Exception e)
            {
                Dbg.Warn($"Json parsing exception:{e}");
            }
            return false;
        }
        #endregion
    }
}
