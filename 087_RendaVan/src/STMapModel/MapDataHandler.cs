/*
 * Stores each location's map geometry as a JSON file in the application cache directory, named by
 * the location id plus ".fmap". MapDataHandler deserializes a file into LocationGeometry and
 * rejects it unless its version matches the latest one. It writes a map back after copying each
 * room's border into its plane and stamping the latest version, and it can delete a map.
 * SimpleMapDataHandler reads the same file once as raw JSON to gather per-room label properties.
 * It then reports either that file or a no-room map resource, depending on whether any rooms were
 * read.
 */
using ZenlaLix.Common;
using ZenlaLix.MapData;
using System;
using System.IO;
using Tizen.Applications;
using Newtonsoft.Json;


namespace RendaVan.STMapModel
{
    public class MapDataHandler : IDisposable
    {
        /// <summary>
        /// Evaluated once when the type is first used, so Application.Current must already exist by
        /// then; paths are built by appending the id and ".fmap" directly to this string.
        /// </summary>
        private static readonly string mapPath = Application.Current.DirectoryInfo.Cache;
        /// <summary>
        /// Shared across instances and taken only inside MapPath around its existence check.
        /// </summary>
        private static readonly object locker = new object();
        private readonly string logPrefix = "[MAP MODEL]";

        private bool disposedValue = false;

        public MapDataHandler()
        {
            Init();
        }

        public LocationGeometry LoadMap(string locationId)
        {
            LocationGeometry location = null;
            // A missing file is reported by throwing, not by returning null.
            if (!File.Exists(mapPath + locationId + ".fmap"))
            {
                throw new Exception("no " + mapPath + locationId + ".fmap for " + locationId);
            }
            using (StreamReader sr = new StreamReader(mapPath + locationId + ".fmap"))
            {
                location = JsonConvert.DeserializeObject<LocationGeometry>(sr.ReadToEnd());
                Logger.Debug($"{logPrefix}: {location}");
            }

            // Only maps whose stored Version equals LatestVersion are returned; UpdateMap stamps
            // Version to LatestVersion before writing, so a map it saved passes this check.
            if (location?.Version != location?.LatestVersion)
            {
                throw new Exception($"Location Map Version is NOT the latest! Current:{location?.Version}, The Latest:{location?.LatestVersion}");
            }
            return location;
        }

        public void UpdateMap(LocationGeometry location)
        {
            // The file name comes from the geometry's own LocationInfo, so it must match the id
            // later passed to LoadMap or RemoveMap.
            string locationId = location.LocationInfo.LocationId;
            if (IsAnyChange(location))
            {
                // File.CreateText replaces any existing file for this location.
                using (StreamWriter file = File.CreateText(mapPath + locationId + ".fmap"))
                {
                    JsonSerializerSettings setting = new JsonSerializerSettings();
                    // Null properties are left out of the written JSON.
                    setting.NullValueHandling = NullValueHandling.Ignore;
                    location.Version = location.LatestVersion;
                    file.Write(JsonConvert.SerializeObject(location, setting));
                }
            }
        }

        public void RemoveMap(string locationId)
        {
            try
            {
                // MapPath returns null when no file exists, so a missing map is skipped; any
                // failure to delete is logged and not rethrown.
                if (MapPath(locationId) != null)
                {
                    File.Delete(MapPath(locationId));
                }
            }
            catch (Exception e)
            {
                Logger.Error(logPrefix + " Failed to delete " + locationId + " file " + e.Message);
            }
        }

        public static string MapPath(string locationId)
        {
            lock (locker)
            {
                string path = mapPath + locationId + ".fmap";
                return File.Exists(path) ? path : null;
            }
        }

        private bool IsAnyChange(LocationGeometry location)
        {
            // Pushes each room's Border into its RoomPlane before saving, skipping rooms with no
            // plane; the method then returns true, so UpdateMap writes the file on every call.
            foreach (RoomGeometry room in location.RoomInfo)
            {
                room.RoomPlane?.SetBorder(room.Border);
            }
            return true;
        }

        private void Init()
        {
            Logger.Info(logPrefix + " Init()");
        }

        /// <summary>
        /// Only sets the flag that IsDisposed reports; no resources are released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;

            }
        }

        public bool IsDisposed { get => disposedValue; }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class SimpleMapDataHandler
    {
        private static readonly string logPrefix = "[MAP MODEL]";
        private static readonly string mapPath = Application.Current.DirectoryInfo.Cache;

        private System.Collections.Generic.List<RoomAdditionalProperties> roomAdditionalProperties = new
            System.Collections.Generic.List<RoomAdditionalProperties>();
        private string locationMapPath = string.Empty;

        /// <summary>
        /// The file is read and parsed once here; later changes to it are not reflected in the
        /// property list.
        /// </summary>
        public SimpleMapDataHandler(string locationId)
        {
            locationMapPath = mapPath + locationId + ".fmap";
            if (File.Exists(locationMapPath))
            {
                using (StreamReader sr = new StreamReader(mapPath + locationId + ".fmap"))
                {
                    var jsonString = sr.ReadToEnd();

                    try
                    {
                        var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(jsonString);

                        // Expects a top-level "roomInfo" array whose items hold "name",
                        // "plane.centroid" as a two-element array, "plane.labelsize" and "border";
                        // a missing key or a value that cannot be converted throws.
                        foreach (var roomInfo in jsonObject["roomInfo"])
                        {
                            RoomAdditionalProperties prop = new RoomAdditionalProperties(
                                (string)roomInfo["name"],
                                (int)roomInfo["plane"]["centroid"][0],
                                (int)roomInfo["plane"]["centroid"][1],
                                (int)roomInfo["plane"]["labelsize"],
                                (bool)roomInfo["border"]);
                            roomAdditionalProperties.Add(prop);
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception ends the loop at the first bad room, keeping the rooms
                        // already added and dropping the rest.
                        Logger.Error(logPrefix + " " + e.Message + ", " + e.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// The locationId argument is not used; callers get the same List instance built in the
        /// constructor.
        /// </summary>
        public System.Collections.Generic.List<RoomAdditionalProperties> GetAdditionalPropertyList(string locationId)
        {
            return roomAdditionalProperties;
        }

        /// <summary>
        /// Returns null if the file no longer exists, the file path if at least one room was read,
        /// and the no-room map resource path otherwise; the argument is not used.
        /// </summary>
        public string MapPath(string locationId)
        {
            if (File.Exists(locationMapPath))
            {
                if (roomAdditionalProperties.Count > 0)
                {
                    return locationMapPath;
                }
                else
                {
                    return Common.ResourceProvider.GetNoRoomMapPath();
                }
            }
            return null;
        }
    }
}
