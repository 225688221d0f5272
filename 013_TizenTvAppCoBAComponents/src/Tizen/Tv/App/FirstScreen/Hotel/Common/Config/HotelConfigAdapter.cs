/*
 * Routes typed hotel configuration reads, writes and change subscriptions to one of three backing
 * stores, chosen by the numeric range of the key. Each public call takes the shared lock,
 * classifies the key with GetConfigType, and forwards the call to the common, system-info or FMS
 * adaptee. Only the common store accepts writes and listener registration, so every other case
 * reports false. Reads that no store handles still assign a default out value before returning
 * false. The same lock object is also handed to the common store's constructor.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.FirstScreen.Hotel.Common.Config
{
    public sealed class HotelConfigAdapter
    {
        private static HotelConfigAdapter instance = null;

        /// <summary>
        /// Creates the instance on the first call and returns that same object on later calls. The
        /// constructor is public, so other instances can still be built directly, and each of those
        /// gets its own lock and adaptees.
        /// </summary>
        public static HotelConfigAdapter GetInstance()
        {
            if (instance == null)
            {
                instance = new HotelConfigAdapter();
            }

            return instance;
        }

        private readonly HotelCommonConfig commonConfigAdaptee = null;
        private readonly HotelSystemConfig systemConfigAdaptee = null;
        private readonly HotelFMSConfig fmsConfigAdaptee = null;
        /// <summary>
        /// This is the single monitor taken by every public method. C# locks are reentrant, so
        /// GetConfigType can lock it again while its caller already holds it.
        /// </summary>
        private readonly object autolock = null;

        public HotelConfigAdapter()
        {
            // The lock has to exist before the common adaptee is constructed, because that adaptee
            // receives it as an argument.
            autolock = new object();
            commonConfigAdaptee = new HotelCommonConfig(autolock);
            systemConfigAdaptee = new HotelSystemConfig();
            fmsConfigAdaptee = new HotelFMSConfig();
        }

        #region Boolean
        /// <summary>
        /// Ranges decide routing: a value strictly between a Start marker and its End marker
        /// belongs to that store, while the markers themselves classify as Invalid. Boolean keys
        /// are defined only in the FMS range.
        /// </summary>
        public enum BoolKey
        {
            CommonKeyStart = 0,
            CommonKeyEnd = 2000,
            SystemInfoKeyStart = 2001,
            SystemInfoKeyEnd = 4000,
            SystemSettingKeyStart = 4001,
            SystemSettingKeyEnd = 5000,
            FMSKeyStart = 5001,
            MobileConnectionSupport = 5002,
            SoundMirroringSupport = 5003,
            TapViewSupport = 5004,
            CastSupport = 5005,
            BizTVSupport = 5006,
            OnTimerSupport = 5007,
            IsGameScreenMonitor = 5008,
            UltraWideGameViewSupport = 5009,
            VisualControllerSupport = 5010,
            ProfessionalMonitor = 5011,
            ColorToneSupport = 5012,
            DigitalOutputAudioFormatSupport = 5013,
            FMSKeyEnd = 8000
        }

        /// <summary>
        /// Reads a boolean from the store that owns the key. For example, TapViewSupport (5004)
        /// lies between 5001 and 8000, so the FMS adaptee serves it. The return value says whether
        /// a store handled the key, and value is assigned on every path.
        /// </summary>
        public bool GetConfigBool(BoolKey key, out bool value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        {
                            return commonConfigAdaptee.GetConfigBool(key, out value);
                        }
                    case HotelConfigType.SystemInfo:
                        {
                            return systemConfigAdaptee.GetConfigBool(key, out value);
                        }
                    case HotelConfigType.FMS:
                        {
                            return fmsConfigAdaptee.GetConfigBool(key, out value);
                        }
                    // Catches Invalid keys, including the range markers such as CommonKeyEnd;
                    // these return false with value set to false.
                    default:
                        value = false;
                        return false;
                }
            }
        }

        /// <summary>
        /// Only common keys are writable here. System-info and FMS keys return false without any
        /// store being called.
        /// </summary>
        public bool SetConfigBool(BoolKey key, bool value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.SetConfigBool(key, value);
                    default:
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// Registers a listener only for common keys, passing the handler through and returning the
        /// common store's result; every other key returns false.
        /// </summary>
        public bool RegisterConfigBoolChanged(BoolKey key, IHotelConfigBoolListener handler)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.RegisterConfigBoolChanged(key, handler);
                    default:
                        break;
                }
                return false;
            }
        }
        /// <summary>
        /// Mirrors registration: only common keys reach a store.
        /// </summary>
        public bool UnregisterConfigBoolChanged(BoolKey key, IHotelConfigBoolListener handler)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.UnregisterConfigBoolChanged(key, handler);
                    default:
                        break;
                }
                return false;
            }
        }

        #endregion Boolean

        #region Integer

        /// <summary>
        /// Int keys are the only kind with members in all three populated ranges. The SystemSetting
        /// range (4001 to 5000) has markers but no keys.
        /// </summary>
        public enum IntKey
        {
            CommonKeyStart = 0,
            AlarmTone = 1,
            AlarmVolume = 2,
            AirplaySupport = 3,
            OntimerId = 4,
            OfftimerId = 5,
            DeveloperMode = 6,
            UltraWideGameLaunchFlag = 7,
            UltraWideGameOn = 8,
            ZoomToFill = 9,
            UsbSourceSetup = 10,
            CommonKeyEnd = 2000,

            SystemInfoKeyStart = 2001,
            HotelMode = 2002,
            HotelSIVendor = 2003,
            HotelWidgetMode = 2004,
            SystemInfoKeyEnd = 4000,

            SystemSettingKeyStart = 4001,
            SystemSettingKeyEnd = 5000,

            FMSKeyStart = 5001,
            ScreenMirroringSupport = 5002,
            SmartMonitorHdmiPortForUsbC = 5003,
            PanelType = 5004,
            PanelWidth = 5005,
            PanelHeight = 5006,
            UsbHubCount = 5007,
            NumOfUsbTypeC = 5008,
            ThunderboltPort = 5009,
            FMSKeyEnd = 8000
        }

        /// <summary>
        /// Dispatches the same way as GetConfigBool. A SystemSetting classification has no case
        /// here, so such a key ends in the default branch with value 0 and a false return.
        /// </summary>
        public bool GetConfigInt(IntKey key, out int value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        {
                            return commonConfigAdaptee.GetConfigInt(key, out value);
                        }
                    case HotelConfigType.SystemInfo:
                        {
                            return systemConfigAdaptee.GetConfigInt(key, out value);
                        }
                    case HotelConfigType.FMS:
                        {
                            return fmsConfigAdaptee.GetConfigInt(key, out value);
                        }
                    default:
                        value = 0;
                        return false;
                }
            }
        }

        /// <summary>
        /// Writes reach only the common store. For example, AlarmVolume (2) is forwarded, while
        /// HotelMode (2002) returns false.
        /// </summary>
        public bool SetConfigInt(IntKey key, int value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.SetConfigInt(key, value);
                    default:
                        break;
                }
                return false;
            }
        }

        public bool RegisterConfigIntChanged(IntKey key, IHotelConfigIntListener handler)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.RegisterConfigIntChanged(key, handler);
                    default:
                        break;
                }
                return false;
            }
        }

        public bool UnregisterConfigIntChanged(IntKey key, IHotelConfigIntListener handler)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.UnregisterConfigIntChanged(key, handler);
                    default:
                        break;
                }
                return false;
            }
        }

        #endregion Integer

        #region String

        public enum StrKey
        {
            CommonKeyStart = 0,
            AlarmTime = 1,
            OntimerSetup = 2,
            OntimerTime = 3,
            OfftimerSetup = 4,
            OfftimerTime = 5,
            VirtualScreenInfo = 6,
            CommonKeyEnd = 2000,

            SystemInfoKeyStart = 2001,
            SystemInfoKeyEnd = 4000,

            SystemSettingKeyStart = 4001,
            SystemSettingKeyEnd = 5000,

            FMSKeyStart = 5001,
            AiTechStatus = 5002,
            FMSKeyEnd = 8000
        }

        /// <summary>
        /// Uses the same routing as the other getters. When no store handles the key, value is
        /// string.Empty rather than null.
        /// </summary>
        public bool GetConfigStr(StrKey key, out string value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        {
                            return commonConfigAdaptee.GetConfigStr(key, out value);
                        }
                    case HotelConfigType.SystemInfo:
                        {
                            return systemConfigAdaptee.GetConfigStr(key, out value);
                        }
                    case HotelConfigType.FMS:
                        {
                            return fmsConfigAdaptee.GetConfigStr(key, out value);
                        }
                    default:
                        value = string.Empty;
                        return false;
                }
            }
        }

        /// <summary>
        /// Only common string keys, such as AlarmTime, are writable; the string is passed on
        /// exactly as given.
        /// </summary>
        public bool SetConfigStr(StrKey key, string value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.SetConfigStr(key, value);
                    default:
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// Only SystemInfo int keys are accepted. The array is read through HotelSystemConfig.
        /// </summary>
        public bool GetConfigIntArray(IntKey key, out system_info_value_array value)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.SystemInfo:
                        return systemConfigAdaptee.GetConfigIntArray(key, out value);
                    default:
                        // Assigns the default struct so that the out value is set even when the
                        // key is not a system-info key.
                        value = default;
                        break;
                }
                return false;
            }
        }

        public bool RegisterConfigStrChanged(StrKey key, IHotelConfigStrListener handler)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.RegisterConfigStrChanged(key, handler);
                    default:
                        break;
                }
                return false;
            }
        }

        public bool UnregisterConfigStrChanged(StrKey key, IHotelConfigStrListener handler)
        {
            lock (autolock)
            {
                switch (GetConfigType(key))
                {
                    case HotelConfigType.Common:
                        return commonConfigAdaptee.UnregisterConfigStrChanged(key, handler);
                    default:
                        break;
                }
                return false;
            }
        }

        #endregion String

        /// <summary>
        /// This is the store classification produced by GetConfigType. SystemSetting is produced
        /// only for int keys, and no public method has a case for it.
        /// </summary>
        private enum HotelConfigType
        {
            Invalid,
            Common,
            SystemInfo,
            SystemSetting,
            FMS
        }

        #region GetConfigType

        /// <summary>
        /// The range tests use strict comparisons, so a key equal to a Start or End marker is
        /// Invalid. This overload has no SystemSetting test, so a value between 4001 and 5000 also
        /// ends as Invalid.
        /// </summary>
        private HotelConfigType GetConfigType(BoolKey key)
        {
            lock (autolock)
            {
                // CommonKeyStart (0) fails the key > 0 test, so it is not a common key; a key of 1
                // would be.
                if (key > BoolKey.CommonKeyStart && key < BoolKey.CommonKeyEnd) return HotelConfigType.Common;
                if (key > BoolKey.SystemInfoKeyStart && key < BoolKey.SystemInfoKeyEnd) return HotelConfigType.SystemInfo;
                if (key > BoolKey.FMSKeyStart && key < BoolKey.FMSKeyEnd) return HotelConfigType.FMS;

                return HotelConfigType.Invalid;
            }
        }

        private HotelConfigType GetConfigType(IntKey key)
        {
            lock (autolock)
            {
                if (key > IntKey.CommonKeyStart && key < IntKey.CommonKeyEnd) return HotelConfigType.Common;
                if (key > IntKey.SystemInfoKeyStart && key < IntKey.SystemInfoKeyEnd) return HotelConfigType.SystemInfo;
                // Only the int overload recognises the SystemSetting range.
                if (key > IntKey.SystemSettingKeyStart && key < IntKey.SystemSettingKeyEnd) return HotelConfigType.SystemSetting;
                if (key > IntKey.FMSKeyStart && key < IntKey.FMSKeyEnd) return HotelConfigType.FMS;

                return HotelConfigType.Invalid;
            }
        }

        private HotelConfigType GetConfigType(StrKey key)
        {
            lock (autolock)
            {
                if (key > StrKey.CommonKeyStart && key < StrKey.CommonKeyEnd) return HotelConfigType.Common;
                if (key > StrKey.SystemInfoKeyStart && key < StrKey.SystemInfoKeyEnd) return HotelConfigType.SystemInfo;
                if (key > StrKey.FMSKeyStart && key < StrKey.FMSKeyEnd) return HotelConfigType.FMS;

                return HotelConfigType.Invalid;
            }
        }

        #endregion GetConfigType
    }
}
