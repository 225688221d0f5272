/*
 * Routes every typed get, set and change-watch call for bool, int and string settings to one of
 * two back ends, both held by a single shared instance. Each typed call first asks FMSConfig
 * whether it owns the key. A read of an owned key is answered by FMSConfig, while a write or a
 * listener change for an owned key is refused with false and reaches neither back end. All other
 * typed calls, and every string-keyed call, are handed to CommonConfig unchanged, and its bool
 * result is returned as is. Callers reach the instance through GetInstance, and the private
 * constructor builds both back ends together on first use.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Single entry point to the TV's settings for CoBA. A typed key is answered by the feature
    /// configuration (FMSConfig) when that table holds it, and by the settings store (CommonConfig)
    /// otherwise; feature keys are read-only and cannot be watched. A string key is a settings store
    /// key read and written as given.
    /// </summary>
    public sealed partial class FSConfigAdapter : IConfigTarget
    {
        /// <summary>
        /// Null until the first GetInstance call, and only ever assigned there.
        /// </summary>
        private static FSConfigAdapter instance = null;
        private static readonly object instanceLock = new object();

        /// <summary>
        /// Returns the shared instance, creating it on first call.
        /// </summary>
        public static FSConfigAdapter GetInstance()
        {
            // The unlocked check lets every call after the first return without taking
            // instanceLock; the second check inside the lock stops two threads that both saw null
            // from building two adapters.
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new FSConfigAdapter();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Shared with CommonConfig, which guards its listener lists with it.
        /// </summary>
        private readonly object autolock = new object();
        /// <summary>
        /// Takes every write and listener change the adapter lets through, and reads of keys
        /// FMSConfig does not own.
        /// </summary>
        private readonly CommonConfig commonConfigAdaptee;
        /// <summary>
        /// Only typed calls consult it: IsFMSKey decides ownership, and its Get methods are the
        /// only other members called.
        /// </summary>
        private readonly FMSConfig fmsConfigAdaptee;

        private FSConfigAdapter()
        {
            // autolock is handed in, not created by CommonConfig, and its field initializer has
            // already run by this line, so the lock is never null here.
            commonConfigAdaptee = new CommonConfig(autolock);
            fmsConfigAdaptee = new FMSConfig();
        }

        #region Boolean
        public bool GetConfigBool(BoolKey key, out bool value)
        {
            // Ownership is checked on every call, not cached, so routing follows whatever IsFMSKey
            // reports at that moment; an owned key's result comes back from FMSConfig unchanged.
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return fmsConfigAdaptee.GetConfigBool(key, out value);
            }
            return commonConfigAdaptee.GetConfigBool(key, out value);
        }

        public bool SetConfigBool(BoolKey key, bool value)
        {
            // Feature keys are read-only: the write returns false and the value never reaches
            // CommonConfig, so a stored value cannot shadow a feature value.
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.SetConfigBool(key, value);
        }

        public bool RegisterConfigBoolChanged(BoolKey key, IConfigBoolListener handler)
        {
            // Feature values cannot change through this adapter, so no listener is stored, and
            // false tells the caller that nothing will be called back.
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.RegisterConfigBoolChanged(key, handler);
        }

        public bool UnregisterConfigBoolChanged(BoolKey key, IConfigBoolListener handler)
        {
            // Mirrors the register guard: nothing was ever registered for a feature key, so
            // unregistering one is also false.
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.UnregisterConfigBoolChanged(key, handler);
        }

        /// <summary>
        /// String keys skip IsFMSKey and always reach CommonConfig, and they use the IAdditional
        /// listener interfaces instead of the typed ones.
        /// </summary>
        public bool GetConfigBool(string key, out bool value) => commonConfigAdaptee.GetConfigBool(key, out value);
        public bool SetConfigBool(string key, bool value) => commonConfigAdaptee.SetConfigBool(key, value);
        public bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler) => commonConfigAdaptee.RegisterConfigBoolChanged(key, handler);
        public bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler) => commonConfigAdaptee.UnregisterConfigBoolChanged(key, handler);
        #endregion Boolean

        #region Integer
        /// <summary>
        /// Same routing as the bool section: reads of owned keys go to FMSConfig, all others go to
        /// CommonConfig.
        /// </summary>
        public bool GetConfigInt(IntKey key, out int value)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return fmsConfigAdaptee.GetConfigInt(key, out value);
            }
            return commonConfigAdaptee.GetConfigInt(key, out value);
        }

        /// <summary>
        /// Refused with false for feature keys, as bool writes are.
        /// </summary>
        public bool SetConfigInt(IntKey key, int value)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.SetConfigInt(key, value);
        }

        public bool RegisterConfigIntChanged(IntKey key, IConfigIntListener handler)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.RegisterConfigIntChanged(key, handler);
        }

        public bool UnregisterConfigIntChanged(IntKey key, IConfigIntListener handler)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.UnregisterConfigIntChanged(key, handler);
        }

        public bool GetConfigInt(string key, out int value) => commonConfigAdaptee.GetConfigInt(key, out value);
        public bool SetConfigInt(string key, int value) => commonConfigAdaptee.SetConfigInt(key, value);
        public bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler) => commonConfigAdaptee.RegisterConfigIntChanged(key, handler);
        public bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler) => commonConfigAdaptee.UnregisterConfigIntChanged(key, handler);
        #endregion Integer

        #region String
        /// <summary>
        /// Same split as the other kinds; the out value is whatever the chosen back end sets.
        /// </summary>
        public bool GetConfigStr(StrKey key, out string value)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return fmsConfigAdaptee.GetConfigStr(key, out value);
            }
            return commonConfigAdaptee.GetConfigStr(key, out value);
        }

        /// <summary>
        /// Feature strings are read-only here as well.
        /// </summary>
        public bool SetConfigStr(StrKey key, string value)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.SetConfigStr(key, value);
        }

        public bool RegisterConfigStrChanged(StrKey key, IConfigStrListener handler)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.RegisterConfigStrChanged(key, handler);
        }

        public bool UnregisterConfigStrChanged(StrKey key, IConfigStrListener handler)
        {
            if (fmsConfigAdaptee.IsFMSKey(key))
            {
                return false;
            }
            return commonConfigAdaptee.UnregisterConfigStrChanged(key, handler);
        }

        /// <summary>
        /// As with the other kinds, string keys always go to CommonConfig.
        /// </summary>
        public bool GetConfigStr(string key, out string value) => commonConfigAdaptee.GetConfigStr(key, out value);
        public bool SetConfigStr(string key, string value) => commonConfigAdaptee.SetConfigStr(key, value);
        public bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler) => commonConfigAdaptee.RegisterConfigStrChanged(key, handler);
        public bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler) => commonConfigAdaptee.UnregisterConfigStrChanged(key, handler);
        #endregion String
    }
}
