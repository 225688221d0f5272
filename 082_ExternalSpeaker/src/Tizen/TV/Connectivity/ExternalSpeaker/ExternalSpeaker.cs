using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;
using Tizen.TV.System;
namespace Tizen.TV.Connectivity.ExternalSpeaker
{
    /// <summary>
    /// An enumeration to get status of features
    /// </summary>
    public enum FeatureSupportStatus
    {
        Supported,
        /// <summary>
        /// The numeric values are the casts of the native IsFeatureSupported result, so they must
        /// stay at 0, -1 and -2.
        /// </summary>
        NotSupported = -1,
        SupportedNotEnabled = -2
    }

    /// <summary>
    /// An enumeration to get status of external speaker connectivity status
    /// </summary>
    public enum SoundbarConnectionStatus
    {
        /// <summary>
        /// Disconnected is 0 and the next member is 1, matching the native IsSoundBarConnected
        /// result that is cast straight to this type.
        /// </summary>
        Disconnected,
        Connnected
    }

    /// <summary>
    /// An enumeration to get the status of Woofer connected
    /// </summary>
    public enum WooferState
    {
        /// <summary>
        /// Connected is 0 here, the opposite order to SoundbarConnectionStatus, so the two native
        /// results must not be handled alike.
        /// </summary>
        Connected,
        Disconnected
    }

    /// <summary>
    /// An enumeration to get the status of SSC
    /// </summary>
    public enum SSCState
    {
        Ready,
        Busy
    }

    /// <summary>
    /// An enumeration for the sound modes supported by SSC
    /// </summary>
    public enum SoundmodeType
    {
        /// <summary>
        /// Members from 100 upward are passed to and from the native side as plain ints, so their
        /// values must not be renumbered.
        /// </summary>
        Standard = 100,
        Music,
        Voice,
        Sports,
        Cinema,
        Night,
        Surround,
        SmartMode,
        Game,
        Adaptive,
        /// <summary>
        /// Pairs of names share 110, 111 and 112, so Enum.GetValues yields those values more than
        /// once, and a value read back prints with either name.
        /// </summary>
        Unknown6 = 110,
        DTSVirtualX = 110,
        Unknown5 = 111,
        BassBoost = 111,
        Unknown4 = 112,
        AdaptivePlus = 112,
        /// <summary>
        /// These continue from 112, so they take 113, 114 and 115.
        /// </summary>
        Unknown3,
        Unknown2,
        Unknown1
    }

    /// <summary>
    /// An enumeration to specify woofer level
    /// </summary>
    public enum WooferLevel
    {
        /// <summary>
        /// Minus12 is 0 and Minus6 is 6, leaving 1 to 5 unused; CheckBound rejects those, and Plus6
        /// ends at 18.
        /// </summary>
        Minus12 = 0,
        Minus6 = 6,
        Minus5,
        Minus4,
        Minus3,
        Minus2,
        Minus1,
        Zero,
        Plus1,
        Plus2,
        Plus3,
        Plus4,
        Plus5,
        Plus6
    }

    /// <summary>
    /// An enumeration to specify EQ levels
    /// </summary>
    public enum UserEQLevels
    {
        /// <summary>
        /// The values run from 0 to 12 with zero at 6, so a level is its offset plus 6; for example
        /// Plus2 is 8 and Minus3 is 3.
        /// </summary>
        Minus6 = 0,
        Minus5,
        Minus4,
        Minus3,
        Minus2,
        Minus1,
        zero,
        Plus1,
        Plus2,
        Plus3,
        Plus4,
        Plus5,
        Plus6
    }

    /// <summary>
    /// Event arguments carrying the sound mode that has been changed
    /// </summary>
    public class SoundmodeEventArgs : EventArgs
    {
        /// <summary>
        /// The pointer is handed back exactly as the native callback supplied it; this class never
        /// reads through it.
        /// </summary>
        private IntPtr _user_data;
        private SoundmodeType _soundmode;

        internal SoundmodeEventArgs(SoundmodeType soundmode, IntPtr user_data)
        {
            _soundmode = soundmode;
            _user_data = user_data;
        }

        public IntPtr UserData
        {
            get
            {
                return _user_data;
            }
        }

        public SoundmodeType ChangedSoundMode
        {
            get
            {
                return _soundmode;
            }
        }
    }

    /// <summary>
    /// Provides API for getting the soundbar connection status.
    /// </summary>
    public class SSCBridgeAPI
    {
        /// <summary>
        /// Only the constant tag is used by the logging calls.
        /// </summary>
        private const string LOG_TAG = "SSCB_API";
        private static string clientSession = "";
        /// <summary>
        /// This privilege is checked on every public call and is also the message of the access
        /// exception.
        /// </summary>
        private static string privilege = "http://tizen.org/privilege/internal/default/platform";
        private static string smackLabel;
        private static string uid;
        /// <summary>
        /// It is set only after a full successful initialisation, so a failed attempt is retried on
        /// the next call.
        /// </summary>
        private static bool cynaraInitialised = false;

        /// <summary>
        /// This API is defined to register sound mode changed callback which will be invoked
        /// when the sound mode is changed irrespective of whether the user changes the sound mode
        /// or by the system.
        /// </summary>
        public static event EventHandler<SoundmodeEventArgs> SoundmodeChanged
        {
            add
            {
                // The native callback is registered only when the first handler is added; later
                // handlers join the same managed event.
                if (SoundmodeChangedEvent == null)
                {
                    RegisterSoundModeChangedCallback();
                }
                SoundmodeChangedEvent += value;
            }
            remove
            {
                SoundmodeChangedEvent -= value;
                // The native registration stays in place with no handlers left, and adding a
                // handler again registers a fresh callback.
                if (SoundmodeChangedEvent == null)
                {
                    /*
                     * Currently we do not have any supported API to De-Register
                     * this events from TV SSC service.
                     */
                }
            }
        }
        /// <summary>
        /// The delegate is kept in a static field so the garbage collector does not free it while
        /// native code still holds the callback.
        /// </summary>
        private static Interop.BridgeAPI.ExtSpkSoundModeChangedCallback _ExtSpkSetSoundModeChangedCallback;
        private static event EventHandler<SoundmodeEventArgs> SoundmodeChangedEvent;

        private static void InitialiseCynaraCheck()
        {
            try
            {
                // A non-zero result means the check cannot be done, and the caller gets
                // UnauthorizedAccessException instead of an access decision.
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    throw new UnauthorizedAccessException("Unable to Check Access, Try later");
                }

                // This file holds the current process's security label, which is read once and
                // reused for every later check.
                smackLabel = File.ReadAllText("/proc/self/attr/current");

                /*
                 * The GetUid() will always return a default uid, irrespective of
                 * whether the application has that privilege or not.
                 * Hence it is safe to ignore the check for error.
                 */
                uid = Cynara.GetUid();

                cynaraInitialised = true;
            }
            catch (ObjectDisposedException e)
            {
                Log.Error(LOG_TAG, "cynara INIT failed");
                // Only ObjectDisposedException is logged here; any other exception passes through
                // unlogged, leaving cynaraInitialised false.
                throw e;
            }
        }

        /// <summary>
        /// Method to check whether the application has necessary privilege
        /// </summary>
        private static void CheckSecurityAccess()
        {
            try
            {
                // Initialisation is lazy, so the first public call pays for it and a failure
                // surfaces from whichever API ran first.
                if (!cynaraInitialised)
                {
                    InitialiseCynaraCheck();
                }

                int ret;
                ret = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege);

                // Only a result of 2 grants access; any other value, including 0, throws.
                if (ret == 2)
                {
                    Log.Debug(LOG_TAG, "Access Accept");
                }
                else
                {
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            }
            catch (ObjectDisposedException e)
            {
                Log.Error(LOG_TAG, "Access Denied");
                throw e;
            }
        }

        /// <summary>
        /// Method used to register soundmode changed callback
        /// </summary>
        private static void RegisterSoundModeChangedCallback()
        {
            // The handler is called with a null sender, so subscribers must not rely on one.
            _ExtSpkSetSoundModeChangedCallback = (soundmode, user_data) =>
            {
                SoundmodeChangedEvent?.Invoke(null,
                        new SoundmodeEventArgs(soundmode, user_data));
            };
            // IntPtr.Zero is given as user data, so UserData in the event arguments is whatever
            // the native side passes back.
            Interop.BridgeAPI.ExtSpkSetSoundModeChangedCb(_ExtSpkSetSoundModeChangedCallback, IntPtr.Zero);
        }

        /// <summary>
        /// Method used to check whether SSC feature is supported or not
        /// </summary>
        private static void CheckSSCSupport()
        {
            // GetFrame(1) names the method that called this one.
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            bool ret;
            // A false or missing feature flag makes every public API throw
            // NotImplementedException.
            ret = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ssc.is_ssc_support");
            if (!ret)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Method used to check the security access and connection settings
        /// </summary>
        private static void CheckSSCSettings()
        {
            try
            {
                // The privilege is checked before feature support, so an unprivileged caller gets
                // the access error even on a device without the feature.
                CheckSecurityAccess();
                CheckSSCSupport();
            }
            catch (ObjectDisposedException e)
            {
                throw e;
            }
            catch (NotImplementedException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This API is defined to initialize D-Bus connection with Tizen speaker manager
        /// to be able to perform external speaker operations and also to create event listener to
        /// listen to external speaker connection status and sound mode change notifications.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>0 on Success </returns> else Errors
        public static int InitDbusConnection()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return Interop.BridgeAPI.InitDbusConnection();
        }

        /// <summary>
        /// This API is defined to De-init the D-Bus connection between external speaker bridge and TSM speaker manager.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        public static void FiniDbusConnection()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            Interop.BridgeAPI.FiniDbusConnection();
        }

        /// <summary>
        /// API to check whether soundbar device is connected or not.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>Connnected if external speaker is connected else Disconnected</returns>
        public static SoundbarConnectionStatus IsSoundBarConnected()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return (SoundbarConnectionStatus)Interop.BridgeAPI.IsSoundBarConnected();
        }

        /// <summary>
        /// API to Check whether any of the external speaker feature i.e.,Sound
        /// mode or Eq or Woofer is supported or not.The privilege for accessing
        /// the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>
        /// Supported if atleast one external speaker feature is supported
        /// NotSupported if no external speaker features are supported
        /// SupportedNotEnabled if external speaker but not enabled.
        /// </returns>
        public static FeatureSupportStatus IsFeatureSupported()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return (FeatureSupportStatus)Interop.BridgeAPI.IsFeatureSupported();
        }

        /// <summary>
        /// API to get the present sound mode.The privilege for accessing
        /// the API is: http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns> Standard, Music, Voice, Sports, Cinema, Night, Surround,
        /// SmartMode, Game, Adaptive, Unknown4=112, Unknown5=111, Unknown6=110,
        /// Unknown1, Unknown2, Unknown3</returns>
        public static SoundmodeType GetMode()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return (SoundmodeType)Interop.BridgeAPI.GetMode();
        }

        /// <summary>
        /// API to set external speaker sound mode.The privilege for accessing
        /// the API is:http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <param name="mode"> Sound mode that needs to be set;
        /// mode = ExternalSpeaker.SoundmodeType.Music or
        /// mode = ExternalSpeaker.SoundmodeType.Standard or
        /// mode = ExternalSpeaker.SoundmodeType.Voice or
        /// mode = ExternalSpeaker.SoundmodeType.Sports or
        /// mode = ExternalSpeaker.SoundmodeType.Cinema or
        /// mode = ExternalSpeaker.SoundmodeType.Night or
        /// mode = ExternalSpeaker.SoundmodeType.Surround or
        /// mode = ExternalSpeaker.SoundmodeType.SmartMode or
        /// mode = ExternalSpeaker.SoundmodeType.Game or
        /// mode = ExternalSpeaker.SoundmodeType.Adaptive
        /// mode = ExternalSpeaker.SoundmodeType.BassBoost or
        /// mode = ExternalSpeaker.SoundmodeType.AdaptivePlus
        /// mode = ExternalSpeaker.SoundmodeType.DTSVirtualX
        /// </param>
        /// <returns>0 in case of success >0 in case of error</returns>
        public static int SetMode(SoundmodeType mode)
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();

            // The privilege and feature checks run first, so a bad mode is only reported to a
            // permitted caller on a supporting device.
            if (!CheckBound("SoundmodeType", (int)mode))
            {
                throw new ArgumentException("mode out of range", "mode");
            }
            return Interop.BridgeAPI.SetMode((int)mode);
        }

        /// <summary>
        /// API to get the woofer level. The privilege for accessing
        /// the API is: http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns> Plus6 , Plus5,Plus4,Plus3,Plus2,Plus1,Zero,Minus1,Minus2,
        /// Minus3,Minus4,Minus5,Minus6,Minus12
        /// </returns>
        public static WooferLevel GetWooferLevel()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return (WooferLevel)Interop.BridgeAPI.GetWooferLevel();
        }

        /// <summary>
        /// API to set woofer level to the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <param name="wooferLevel">Woofer level that needs to be set;
        /// eg. wooferLevel =
        /// ExternalSpeaker.WooferLevel.Plus6 or
        /// ExternalSpeaker.WooferLevel.Plus5 or
        /// ExternalSpeaker.WooferLevel.Plus4 or
        /// ExternalSpeaker.WooferLevel.Plus3 or
        /// ExternalSpeaker.WooferLevel.Plus2 or
        /// ExternalSpeaker.WooferLevel.Plus1 or
        /// ExternalSpeaker.WooferLevel.Zero or
        /// ExternalSpeaker.WooferLevel.Minus1 or
        /// ExternalSpeaker.WooferLevel.Minus2 or
        /// ExternalSpeaker.WooferLevel.Minus3 or
        /// ExternalSpeaker.WooferLevel.Minus4 or
        /// ExternalSpeaker.WooferLevel.Minus5 or
        /// ExternalSpeaker.WooferLevel.Minus6 or
        /// ExternalSpeaker.WooferLevel.Minus12
        /// </param>
        /// <returns>0 in case of success >0 in case of error</returns>
        public static int SetWooferLevel(WooferLevel wooferLevel)
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();

            // Values 1 to 5 are not members of WooferLevel and are rejected here even though they
            // lie inside 0 to 18.
            if (!CheckBound("WooferLevel", (int)wooferLevel))
            {
                throw new ArgumentException("wooferLevel out of range", "wooferLevel");
            }
            return Interop.BridgeAPI.SetWooferLevel((int)wooferLevel);
        }

        /// <summary>
        /// API to check if woofer mode available is available or not.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>true if woofer mode is available else false</returns>
        public static bool IsAvailableWooferMode()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return Interop.BridgeAPI.IsAvailableWooferMode();
        }

        /// <summary>
        /// API to check if EQ mode available is available or not.:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>true if EQ is available else false</returns>
        public static bool IsAvailableEqualizer()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return Interop.BridgeAPI.IsAvailableEqualizer();
        }

        /// <summary>
        /// API to check whether SSC is busy or ready
        /// </summary>
        /// <returns> SSCState.Ready is SSC is ready
        /// SSCState.Busy if SSC is busy
        ///</returns>
        public static SSCState IsSSCReady()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return (SSCState)Interop.BridgeAPI.IsSSCReady();
        }

        /// <summary>
        /// API to set EQ level
        /// </summary>
        /// <param name="eq"> Set user EQ Levels; eq-list = Plus1, Plus2,
        /// Plus3, Plus4, Plus5, Plus6,Minus1, Minus2, Minus3, Minus4, Minus5,
        /// Minus6,Zero
        /// </param>
        public static void SetEqualizerLevel(int[] eq)
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();

            // Null and length are checked first, so CheckEqBound can index eq[0] to eq[6] without
            // going out of range.
            if (eq == null)
            {
                Log.Error(LOG_TAG, "Invalid argument \"eq\". \"eq\" is NULL");
                throw new ArgumentException("eq is NULL", "eq");
            }
            if (eq.Length != 7)
            {
                Log.Error(LOG_TAG, "Invalid argument \"eq\". \"eq\" " +
                        "needs to be integer array of size 7");
                throw new ArgumentException("eq needs to be integer array of size 7",
                        "eq");
            }
            // Each band must equal a UserEQLevels value, that is from 0 to 12, even though the
            // error message states 0 to 13.
            if (!CheckEqBound(eq))
            {
                Log.Error(LOG_TAG, "Invalid argument \"eq\". 7band eq value is " +
                        "out of bounds: permissible range: 0 to 13.");
                throw new ArgumentException("7band eq value is out of bounds: permissible range: 0 to 13  ", "eq");
            }

            // The array is pinned so its address stays valid during the native call, and the
            // finally block always releases the pin.
            GCHandle gc = GCHandle.Alloc(eq, GCHandleType.Pinned);

            try
            {
                IntPtr pinnedArray = gc.AddrOfPinnedObject();

                Interop.BridgeAPI.SetEqualizerLevel(pinnedArray, eq.Length);
            }
            finally
            {
                if (gc.IsAllocated)
                {
                    gc.Free();
                }
            }
        }

        /// <summary>
        /// API to get the EQ levels
        /// </summary>
        /// <returns> 7-BAND EQ Levels if success and an empty array in case of failure
        /// eqLevels =UserEQLevels.Plus1, Plus2, Plus3, Plus4,
        /// Plus5, Plus6,Minus1, Minus2, Minus3, Minus4, Minus5, Minus6,Zero
        /// </returns>
        public static int[] GetEqualizerLevel()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            // This empty array is returned whenever the native side reports a length of 0 or less.
            int[] array = new int[] { };
            IntPtr pointerArray1 = IntPtr.Zero;
            // The length is passed by reference, so it goes in as the buffer size of 10 ints and
            // comes back as the count the native side filled in.
            int pointerArrayLength = 10;
            // With a length of 10 this allocates 40 bytes, since SizeOf of a boxed int is 4.
            pointerArray1 = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>
                    (pointerArrayLength) * pointerArrayLength);
            Interop.BridgeAPI.GetEqualizerLevel(ref pointerArray1,
                    ref pointerArrayLength);
            if (pointerArrayLength > 0)
            {
                array = new int[pointerArrayLength];
                // The native side receives the pointer by reference and may replace it, so the
                // copy reads from the pointer as it was returned.
                Marshal.Copy(pointerArray1, array, 0, pointerArrayLength);
            }
            // The pointer in hand after the call is the one freed, so the native side must return
            // either the same buffer or one from the same allocator.
            Marshal.FreeCoTaskMem(pointerArray1);
            return array;
        }

        /// <summary>
        /// API to get the sound modes list
        /// </summary>
        /// <returns> sound mode list if success and an empty array in case of failure
        /// eg.SoundmodeType = Standard = 100, Music, Voice, Sports, Cinema,
        /// Night, Surround, SmartMode, Game, Adaptive, Unknown4=112, Unknown5=111,
        /// Unknown6=110,
        /// Unknown1, Unknown2, Unknown3
        /// </returns>
        public static int[] GetModeList()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            int[] array = new int[] { };
            IntPtr pointerArray1 = IntPtr.Zero;
            // The buffer here holds 100 ints, 400 bytes, and the length is updated the same way as
            // in GetEqualizerLevel.
            int pointerArrayLength = 100;
            pointerArray1 = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>
                    (pointerArrayLength) * pointerArrayLength);
            Interop.BridgeAPI.GetModeList(ref pointerArray1, ref pointerArrayLength);
            if (pointerArrayLength > 0)
            {
                array = new int[pointerArrayLength];
                Marshal.Copy(pointerArray1, array, 0, pointerArrayLength);
            }
            Marshal.FreeCoTaskMem(pointerArray1);
            return array;
        }

        /// <summary>
        /// API to get the woofer connectivity state
        /// </summary>
        /// <returns> WooferState.Connected in case the Woofer is connected.
        /// WooferState.Disconnected in case Woofer is disconnected</returns>
        public static WooferState GetWooferState()
        {
            Log.Info(LOG_TAG, "Parent Method Name " +
                    new StackTrace().GetFrame(1).GetMethod().Name);
            CheckSSCSettings();
            return (WooferState)Interop.BridgeAPI.GetWooferState();
        }

        /// <summary>
        /// Method to check input value for sscbridge APIs
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool CheckBound(string enumType, int value)
        {
            // An enum name not listed here falls to the default case and is always treated as out
            // of range.
            bool ret = false;
            switch (enumType)
            {
                case "WooferLevel":
                    foreach (WooferLevel type in Enum.GetValues(typeof(WooferLevel)))
                    {
                        if ((int)type == value)
                        {
                            ret = true;
                            break;
                        }
                    }
                    break;
                case "SoundmodeType":
                    foreach (SoundmodeType type in Enum.GetValues(typeof(SoundmodeType)))
                    {
                        if ((int)type == value)
                        {
                            ret = true;
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Method to check Equalizer values
        /// </summary>
        /// <param name="eq"></param>
        /// <returns></returns>
        private static bool CheckEqBound(int[] eq)
        {
            bool ret = false;
            // This assumes eq already holds at least 7 elements, which SetEqualizerLevel ensures
            // before calling.
            for (int i = 0; i < 7; i++)
            {
                // The flag is reset for each band, so it ends true only when all seven bands
                // match.
                ret = false;
                foreach (UserEQLevels type in Enum.GetValues(typeof(UserEQLevels)))
                {
                    if ((int)type == eq[i])
                    {
                        ret = true;
                        break;
                    }
                }
                if (!ret)
                    break;
            }
            return ret;
        }
    }
}
