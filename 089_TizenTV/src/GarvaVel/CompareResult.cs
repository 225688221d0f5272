/*
 * Collects the outcome of a diff over locations, rooms, devices, scenes and favorites, with one
 * added, removed and updated collection per kind. A combined ResultMask records which of them
 * carry data. Each setter stores its value and ORs in its own flag only when the value is
 * non-empty, so a reader can test ResultMasks before touching a collection. Flags are only ever
 * added, so the mask reflects every non-empty assignment made during the object's life.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class CompareResult
    {
        /// <summary>
        /// Starts at the default ResultMask value and gains one bit per non-empty setter call;
        /// nothing in this class removes a bit.
        /// </summary>
        private ResultMask mask;

        /// <summary>
        /// All collections stay null until their setter receives a non-empty value, so a getter
        /// whose flag is not set in ResultMasks returns null.
        /// </summary>
        private List<string> addedLocations;
        private List<string> removedLocations;
        private List<string> updatedLocations;

        private List<string> addedDevices;
        private List<string> removedDevices;
        private List<string> updatedDevices;
        
        /// <summary>
        /// Room entries map a string key to an untyped ArrayList, so callers must know which
        /// element type they stored.
        /// </summary>
        private Dictionary<string, ArrayList> addedRooms;
        private Dictionary<string, ArrayList> updatedRooms;
        private Dictionary<string, ArrayList> removedRooms;

        private Dictionary<string, string> addedScenes;
        private Dictionary<string, string> removedScenes;
        private Dictionary<string, string> updatedScenes;

        /// <summary>
        /// Favorites differ by kind: added and updated carry IFavorite objects, while removed
        /// carries only strings.
        /// </summary>
        private List<IFavorite> addedFavorites;
        private List<string> removedFavorites;
        private List<IFavorite> updatedFavorites;

        public ResultMask ResultMasks
        {
            get { return this.mask; }
        }

        public List<string> AddedLocations
        {
            get { return addedLocations; }
            // An empty list is ignored entirely, keeping the previous value and leaving the flag
            // untouched. Example: setting AddedLocations to two ids gives Count 2 and ORs in
            // LocationAdded; setting it afterwards to an empty list leaves those two ids and the
            // flag in place.
            set
            {
                if (0 < value.Count)
                {
                    // The caller's list reference itself is stored, so later changes to that list
                    // show through the getter.
                    addedLocations = value;
                    this.mask |= ResultMask.LocationAdded;
                    Logger.Info($"addedlocations:{addedLocations.Count}, mask:{mask}");
                }
            }
        }

        public List<string> RemovedLocations
        {
            get { return removedLocations; }
            set
            {
                if (0 < value.Count)
                {
                    removedLocations = value;
                    this.mask |= ResultMask.LocationRemoved;
                    Logger.Info($"removedLocations:{removedLocations.Count}, mask:{mask}");
                }
            }
        }

        public List<string> UpdatedLocations
        {
            get { return updatedLocations; }
            set
            {
                if (0 < value.Count)
                {
                    updatedLocations = value;
                    this.mask |= ResultMask.LocationUpdated;
                    Logger.Info($"updatedLocations:{updatedLocations.Count}, mask:{mask}");
                }
            }
        }

        public Dictionary<string, ArrayList> AddedRooms
        {
            get { return addedRooms; }
            set
            {
                // Same rule as the list setters: an empty dictionary keeps the earlier value and
                // flag.
                if (0 < value.Count)
                {
                    addedRooms = value;
                    this.mask |= ResultMask.RoomAdded;
                    Logger.Info($"addedRooms:{addedRooms.Count} mask:{mask}");
                }
            }
        }

        public Dictionary<string, ArrayList> RemovedRooms
        {
            get { return removedRooms; }
            set
            {
                if (0 < value.Count)
                {
                    removedRooms = value;
                    this.mask |= ResultMask.RoomRemoved;
                    Logger.Info($"removedRooms:{removedRooms.Count} mask:{mask}");
                }
            }
        }

        public Dictionary<string, ArrayList> UpdatedRooms
        {
            get { return updatedRooms; }
            set
            {
                if (0 < value.Count)
                {
                    updatedRooms = value;
                    this.mask |= ResultMask.RoomUpdated;
                    Logger.Info($"updatedRooms:{updatedRooms.Count} mask:{mask}");
                }
            }
        }

        public List<string> AddedDevices
        {
            get { return addedDevices; }
            set
            {
                // Example: assigning AddedDevices a list of 3 ids and then RemovedDevices an empty
                // list leaves ResultMasks with only DeviceAdded set, and RemovedDevices still
                // returns null.
                if (0 < value.Count)
                {
                    addedDevices = value;
                    this.mask |= ResultMask.DeviceAdded;
                    Logger.Info($"addedDevices:{addedDevices.Count} mask:{mask}");
                }
            }
        }

        public List<string> RemovedDevices
        {
            get { return removedDevices; }
            set
            {
                if (0 < value.Count)
                {
                    removedDevices = value;
                    this.mask |= ResultMask.DeviceRemoved;
                    Logger.Info($"removedDevices:{removedDevices.Count} mask:{mask}");
                }
            }
        }

        public List<string> UpdatedDevices
        {
            get { return updatedDevices; }
            set
            {
                if (0 < value.Count)
                {
                    updatedDevices = value;
                    this.mask |= ResultMask.DeviceUpdated;
                    Logger.Info($"updatedDevices:{updatedDevices.Count} mask:{mask}");
                }
            }
        }

        public Dictionary<string, string> AddedScenes
        {
            get { return addedScenes; }
            set
            {
                if (0 < value.Count)
                {
                    addedScenes = value;
                    this.mask |= ResultMask.SceneAdded;
                    Logger.Info($"addedScenes:{addedScenes.Count} mask:{mask}");
                }
            }
        }

        public Dictionary<string, string> UpdatedScenes
        {
            get { return updatedScenes; }
            set
            {
                if (0 < value.Count)
                {
                    updatedScenes = value;
                    this.mask |= ResultMask.SceneUpdated;
                    Logger.Info($"updatedScenes:{updatedScenes.Count} mask:{mask}");
                }
            }
        }

        public Dictionary<string, string> RemovedScenes
        {
            get { return removedScenes; }
            set
            {
                if (0 < value.Count)
                {
                    removedScenes = value;
                    this.mask |= ResultMask.SceneRemoved;
                    Logger.Info($"removedScenes:{removedScenes.Count} mask:{mask}");
                }
            }
        }

        public List<IFavorite> AddedFavorites
        {
            get { return addedFavorites; }
            set
            {
                if (0 < value.Count)
                {
                    // A second non-empty assignment replaces the stored list; its flag is already
                    // set, so the OR changes nothing.
                    addedFavorites = value;
                    this.mask |= ResultMask.FavoriteAdded;
                    Logger.Info($"addedFavorites:{addedFavorites.Count}, mask:{mask}");
                }
            }
        }

        public List<string> RemovedFavorites
        {
            get { return removedFavorites; }
            set
            {
                if (0 < value.Count)
                {
                    removedFavorites = value;
                    this.mask |= ResultMask.FavoriteRemoved;
                    Logger.Info($"removedFavorites:{removedFavorites.Count}, mask:{mask}");
                }
            }
        }

        public List<IFavorite> UpdatedFavorites
        {
            get { return updatedFavorites; }
            set
            {
                if (0 < value.Count)
                {
                    updatedFavorites = value;
                    this.mask |= ResultMask.FavoriteUpdated;
                    Logger.Info($"updatedFavorites:{updatedFavorites.Count}, mask:{mask}");
                }
            }
        }
    }
}
