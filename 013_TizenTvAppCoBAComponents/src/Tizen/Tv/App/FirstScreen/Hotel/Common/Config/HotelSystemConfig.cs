/*
 * Reads hotel settings from the platform system-info store by mapping adapter key enums to
 * SystemInfoKeye members. The constructor builds three lookup tables. Each getter checks its
 * table, calls the typed system_info getter, logs the result and returns true, while an unmapped
 * key gives a default value and false. Only the int table has entries, so boolean and string reads
 * always return false, and GetConfigIntArray reuses the int table.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.FirstScreen.Hotel.Common.Config
{
    public sealed class HotelSystemConfig
    {
        /// <summary>
        /// These tables map adapter keys to SystemInfoKeye members; the boolean and string tables
        /// stay empty.
        /// </summary>
        private Dictionary<HotelConfigAdapter.BoolKey, SystemInfoKeye> systemBoolKey = null;
        private Dictionary<HotelConfigAdapter.IntKey, SystemInfoKeye> systemIntKey = null;
        private Dictionary<HotelConfigAdapter.StrKey, SystemInfoKeye> systemStrKey = null;

        public HotelSystemConfig()
        {
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
        }

        #region Initialize
        private void InitializeBoolKey()
        {
            if (systemBoolKey == null)
            {
                // The table is created empty so that GetConfigBool can call ContainsKey without a
                // null check; every lookup then misses.
                systemBoolKey = new Dictionary<HotelConfigAdapter.BoolKey, SystemInfoKeye>();
            }
        }
        private void InitializeIntKey()
        {
            if (systemIntKey == null)
            {
                // Three int keys are mapped here. For example, IntKey.HotelMode (2002) reads
                // SystemInfoKeye.HotelMode.
                systemIntKey = new Dictionary<HotelConfigAdapter.IntKey, SystemInfoKeye>()
                {
                    {HotelConfigAdapter.IntKey.HotelMode,                     SystemInfoKeye.HotelMode},
                    {HotelConfigAdapter.IntKey.HotelSIVendor,                 SystemInfoKeye.Hotel_SI_Vendor_Info},
                    {HotelConfigAdapter.IntKey.HotelWidgetMode,               SystemInfoKeye.Hotel_Widget_Mode}
                };
            }
        }
        private void InitializeStrKey()
        {
            if (systemStrKey == null)
            {
                systemStrKey = new Dictionary<HotelConfigAdapter.StrKey, SystemInfoKeye>();
            }
        }
        #endregion Initialize

        #region Get Config
        public bool GetConfigBool(HotelConfigAdapter.BoolKey key, out bool value)
        {
            value = false;

            if (!systemBoolKey.ContainsKey(key))
            {
                FSLogger.Debug("Can't find the systemBoolKey: " + key.ToString());
                return false;
            }

            value = system_info.GetBoolean(systemBoolKey[key]);
            FSLogger.Debug("GetConfigBool key: " + systemBoolKey[key].ToString() + " / value: " + value.ToString());

            return true;
        }

        public bool GetConfigInt(HotelConfigAdapter.IntKey key, out int value)
        {
            value = 0;

            // Any int key outside these three mappings, including other system-info keys, returns
            // 0 and false.
            if (!systemIntKey.ContainsKey(key))
            {
                FSLogger.Debug("Can't find the systemIntKey: " + key.ToString());
                return false;
            }

            value = system_info.GetInt(systemIntKey[key]);
            FSLogger.Debug("GetConfigInt  key: " + systemIntKey[key].ToString() + " / value: " + value.ToString());

            return true;
        }

        public bool GetConfigStr(HotelConfigAdapter.StrKey key, out string value)
        {
            value = string.Empty;

            if (!systemStrKey.ContainsKey(key))
            {
                FSLogger.Debug("Can't find the systemStrKey: " + key.ToString());
                return false;
            }

            value = system_info.GetString(systemStrKey[key]);
            // A null, empty or whitespace-only result is logged as an error, but the method still
            // returns true because the key was mapped.
            if (!string.IsNullOrWhiteSpace(value))
            {
                FSLogger.Debug("GetConfigStr   key: " + systemStrKey[key].ToString() + " / value: " + value.ToString());
            }
            else
            {
                FSLogger.Error("GetConfigStr   key: " + systemStrKey[key].ToString() + " / value: NULL");
            }

            return true;
        }

        /// <summary>
        /// Fails only when the key has no mapping here; value is then the empty default.
        /// </summary>
        public bool GetConfigIntArray(HotelConfigAdapter.IntKey key, out system_info_value_array value)
        {
            value = default;

            if (!systemIntKey.ContainsKey(key))
            {
                FSLogger.Debug("Can't find the systemIntKey: " + key.ToString());
                return false;
            }

            // Any of the three mapped int keys can be requested as an array; the lookup goes
            // through the same table that GetConfigInt uses.
            value = system_info.GetIntArray(systemIntKey[key]);

            return true;
        }
        #endregion Get Config
    }
}
