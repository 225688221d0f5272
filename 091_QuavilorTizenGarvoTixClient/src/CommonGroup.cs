using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Tizen;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// The CommonGroup class is an abstract class for managing common attributes of a Group.
    /// </summary>
    /// <since_tizen> 8.0 </since_tizen>
    public abstract class CommonGroup
    {
        /// <summary>
        /// Member device IDs; DeviceList gives callers a read-only view of this list.
        /// </summary>
        private List<string> _deviceList;

        /// <summary>
        /// Constructor for CommonGroup
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        internal CommonGroup()
        {
            _deviceList = new List<string>();
        }

        /// <summary>
        /// Gets the ID of Group
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        public string Id
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the name of Group
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        public string Name
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the nick of Group
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        public string Nick
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the owner of Group
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        public string Owner
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the typeof Group
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        public string Type
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the deviceid List of Group
        /// </summary>
        /// <since_tizen> 8.0 </since_tizen>
        public ReadOnlyCollection<string> DeviceList
        {
            get
            {
                // The wrapper reflects this list only until AddUpdateDeviceList replaces it, so a
                // view taken earlier goes stale.
                return _deviceList.AsReadOnly();
            }
        }

        /// <summary>
        /// Appends the first listCnt entries and keeps duplicates; listCnt must not be larger than
        /// deviceList.Length.
        /// </summary>
        internal void AddDeviceList(string[] deviceList, int listCnt)
        {
            for(int cnt = 0; cnt < listCnt; cnt++)
            {
                _deviceList.Add(deviceList[cnt]);
            }
        }

        /// <summary>
        /// Merges a new member list. removeDevice names only the last current member missing from
        /// the new list, or is empty if none is missing.
        /// </summary>
        internal void AddUpdateDeviceList(string[] deviceList, int listCnt, out string removeDevice)
        {
            removeDevice = string.Empty;
            foreach(string device in _deviceList)
            {
                // The search covers the whole deviceList array, not only its first listCnt
                // entries.
                if(!deviceList.Contains(device))
                {
                    removeDevice = device;
                    Log.Info("SC_CSAPI", "Remove Device ID : " + removeDevice);
                }
            }

            // The new IDs are added before removed members are taken out; members that left stay
            // in the list.
            for(int cnt = 0; cnt < listCnt; cnt++)
            {
                _deviceList.Add(deviceList[cnt]);
            }

            // Drops duplicates and keeps first-seen order, so existing members stay ahead of new
            // ones.
            _deviceList = _deviceList.Distinct().ToList();
        }
    }
}
