/*
 * Collects the outcome of comparing two snapshots of locations, rooms, devices, scenes and
 * favorites, with a flag set recording which categories changed. Each setter stores its collection
 * only when it holds at least one entry, and then ORs the matching ResultMask flag into mask. An
 * empty collection leaves both the field and the mask untouched, so that getter keeps returning
 * its previous value, null if nothing was stored. Flags are only ever added, never cleared.
 * Assigning null to any setter throws, because value.Count is read before anything else.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Tizen.TV.GarvaVel
{
    internal class CompareResult
    {
        /// <summary>
        /// Starts at the enum's default value and gains bits only through the setters below.
        /// </summary>
        ResultMask mask; 

        /// <summary>
        /// The collection fields start null, so readers must check the mask or for null before
        /// iterating a category.
        /// </summary>
        List<string> addedLocations;
        List<string> removedLocations;
        List<string> updatedLocations;

        List<string> addedDevices;
        List<string> removedDevices;
        List<string> updatedDevices;

        /// <summary>
        /// Room entries map a string key to an untyped ArrayList, so the element type is not
        /// checked at compile time.
        /// </summary>
        Dictionary<string, ArrayList> addedRooms;
        Dictionary<string, ArrayList> updatedRooms;
        Dictionary<string, ArrayList> removedRooms;

        /// <summary>
        /// Scene entries map a string key to a string value.
        /// </summary>
        Dictionary<string, string> addedScenes;
        Dictionary<string, string> removedScenes;
        Dictionary<string, string> updatedScenes;

        /// <summary>
        /// Added and updated favorites keep IFavorite objects, while removed favorites keep only
        /// strings.
        /// </summary>
        List<IFavorite> addedFavorites;
        List<string> removedFavorites;
        List<IFavorite> updatedFavorites;

        /// <summary>
        /// Read-only. For example, setting AddedDevices with two ids and RemovedScenes with one
        /// entry leaves mask holding DeviceAdded and SceneRemoved, which callers can test with a
        /// bitwise AND.
        /// </summary>
        public ResultMask ResultMasks { get => mask; }
        public List<string> AddedLocations { get => addedLocations; set {
                // A count of zero is ignored entirely, so assigning an empty list cannot clear an
                // earlier non-empty one.
                if(value.Count > 0)
                {
                    // The caller's list reference is kept, not copied, so later changes the caller
                    // makes to that list show through this getter.
                    addedLocations = value;
                    mask |= ResultMask.LocationAdded;
                    Logger.Info(string.Format("addedlocations:{0}, mask:{1}", addedLocations.Count, mask));
                }
            } }
        public List<string> RemovedLocations { get => removedLocations; set {
                if (value.Count > 0)
                {
                    removedLocations = value;
                    mask |= ResultMask.LocationRemoved;
                    Logger.Info(string.Format("removedLocations:{0}, mask:{1}", removedLocations.Count, mask));
                }
            } }
        public List<string> UpdatedLocations { get => updatedLocations; set {
                if (value.Count > 0)
                {
                    updatedLocations = value;
                    mask |= ResultMask.LocationUpdated;
                    Logger.Info(string.Format("updatedLocations:{0}, mask:{1}", updatedLocations.Count, mask));
                }
            } }
        public Dictionary<string, ArrayList> AddedRooms { get => addedRooms; set {
                if(value.Count > 0)
                {
                    addedRooms = value;
                    mask |= ResultMask.RoomAdded;
                    Logger.Info(string.Format("addedRooms:{0} mask:{1}", addedRooms.Count, mask));
                }
            } }
        /// <summary>
        /// Same rule as the other setters: a non-empty dictionary sets RoomRemoved, and an empty
        /// one changes nothing.
        /// </summary>
        public Dictionary<string, ArrayList> RemovedRooms { 
            get => removedRooms; 
            set {
                if(value.Count > 0)
                {
                    removedRooms = value;
                    mask |= ResultMask.RoomRemoved;
                    Logger.Info(string.Format("removedRooms:{0} mask:{1}", removedRooms.Count, mask));
                }    
            }
        }
        public Dictionary<string, ArrayList> UpdatedRooms { get => updatedRooms; set {
                if (value.Count > 0)
                {
                    updatedRooms = value;
                    mask |= ResultMask.RoomUpdated;
                    Logger.Info(string.Format("updatedRooms:{0} mask:{1}", updatedRooms.Count, mask));
                }
            } }
        /// <summary>
        /// Device ids follow the same pattern. Assigning a second non-empty list replaces the
        /// stored list, and DeviceAdded stays set.
        /// </summary>
        public List<string> AddedDevices { get => addedDevices; set {
                if(value.Count > 0)
                {
                    addedDevices = value;
                    mask |= ResultMask.DeviceAdded;
                    Logger.Info(string.Format("addedDevices:{0} mask:{1}", addedDevices.Count, mask));
                }
                
            } }
        public List<string> RemovedDevices { get => removedDevices; set {
                if (value.Count > 0 )
                {
                    removedDevices = value;
                    mask |= ResultMask.DeviceRemoved;
                    Logger.Info(string.Format("removedDevices:{0} mask:{1}", removedDevices.Count, mask));
                }
            } }
        public List<string> UpdatedDevices { get => updatedDevices; set {
                if(value.Count > 0)
                {
                    updatedDevices = value;
                    mask |= ResultMask.DeviceUpdated;
                    Logger.Info(string.Format("updatedDevices:{0} mask:{1}", updatedDevices.Count, mask));
                }
            } }
        public Dictionary<string, string> AddedScenes { get => addedScenes; set {
                if(value.Count > 0)
                {
                    addedScenes = value;
                    mask |= ResultMask.SceneAdded;
                    Logger.Info(string.Format("addedScenes:{0} mask:{1}", addedScenes.Count, mask));
                }
            } }
        public Dictionary<string, string> UpdatedScenes { get => updatedScenes; set {
                if(value.Count > 0)
                {
                    updatedScenes = value;
                    mask |= ResultMask.SceneUpdated;
                    Logger.Info(string.Format("updatedScenes:{0} mask:{1}", updatedScenes.Count, mask));
                }
            } }
        public Dictionary<string, string> RemovedScenes { get => removedScenes; set {
                if (value.Count > 0)
                {
                    removedScenes = value;
                    mask |= ResultMask.SceneRemoved;
                    Logger.Info(string.Format("removedScenes:{0} mask:{1}", removedScenes.Count, mask));
                }
            } }
        /// <summary>
        /// Stores the IFavorite objects themselves, so readers see their current state rather than
        /// a snapshot taken here.
        /// </summary>
        public List<IFavorite> AddedFavorites { get => addedFavorites; set {
                if(value.Count > 0)
                {
                    addedFavorites = value;
                    mask |= ResultMask.FavoriteAdded;
                    Logger.Info(string.Format("addedFavorites:{0}, mask:{1}", addedFavorites.Count, mask));
                }
            } }
        public List<string> RemovedFavorites { get => removedFavorites; set {
                if(value.Count > 0)
                {
                    removedFavorites = value;
                    mask |= ResultMask.FavoriteRemoved;
                    Logger.Info(string.Format("removedFavorites:{0}, mask:{1}", removedFavorites.Count, mask));
                }
            } }
        /// <summary>
        /// The last setter, using the same non-empty rule, with FavoriteUpdated as its flag.
        /// </summary>
        public List<IFavorite> UpdatedFavorites { get => updatedFavorites; set {
                if(value.Count > 0)
                {
                    updatedFavorites = value;
                    mask |= ResultMask.FavoriteUpdated;
                    Logger.Info(string.Format("updatedFavorites:{0}, mask:{1}", updatedFavorites.Count, mask));
                }
            } }
    }
}
