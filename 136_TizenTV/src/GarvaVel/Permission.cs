/*
 * Turns a JSON array of permission strings such as "r:locations" into one PermissionType value per
 * resource. For each element, the text before the first colon is the access letter and the text
 * after the first two characters is the resource name. The letter is mapped to a PermissionType
 * and OR-ed into the matching property, so several entries for one resource accumulate. Resource
 * names not listed are ignored, and the raw input is kept in JsonData.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Tizen.TV.GarvaVel
{
    class Permission : IPermission
    {
        /// <summary>
        /// Each property combines every access letter seen for its resource and stays at
        /// default(PermissionType) when no entry names it.
        /// </summary>
        public PermissionType Locations { get; set; }
        public PermissionType Rooms { get; set; }
        public PermissionType Devices { get; set; }
        public PermissionType Scenes { get; set; }
        public PermissionType Routines { get; set; }
        public PermissionType InstalledApps { get; set; }
        public PermissionType GrantLocationShare { get; set; }
        public PermissionType LocationsMode { get; set; }
        public PermissionType LocationsCurrentMode { get; set; }
        public PermissionType LocationsGeo { get; set; }
        public PermissionType LinkedPlaces { get; set; }
        public PermissionType LinkedPlacesGeo { get; set; }
        public PermissionType DevicesLocationId { get; set; }
        public PermissionType DevicesRoomId { get; set; }
        /// <summary>
        /// Set before parsing starts, so the raw input is kept even when parsing fails.
        /// </summary>
        public string JsonData { get; set; }

        /// <summary>
        /// Leaves every property at default(PermissionType) and JsonData null.
        /// </summary>
        public Permission()
        {
            Logger.Info("Default Constructor");
        }

        public Permission(string permissionJson)
        {
            RetrievePermission(permissionJson);
        }

        /// <summary>
        /// A parse failure or a malformed element is caught and logged; elements handled before the
        /// failure keep their effect, and the remaining ones are skipped.
        /// </summary>
        private void RetrievePermission(string permissionJson)
        {
            JsonData = permissionJson;
            Logger.Info("JsonData : " + JsonData);

            try
            {
                JArray jsonArr = JArray.Parse(permissionJson);

                foreach (JToken token in jsonArr)
                {
                    ParsingPermission(token.ToString());
                }
            }
            catch (Exception e)
            {
                Logger.Error("RetrievePermission failed - " + e.Message);
            }

            Logger.Info("All Permission : " + ToString());
        }

        /// <summary>
        /// Maps a single lower-case access letter; anything else, such as "R" or "rw", returns
        /// PermissionType.Default.
        /// </summary>
        private PermissionType GetPermissionTypeEnum(string type)
        {
            switch (type)
            {
                case "r":
                    {
                        return PermissionType.Read;
                    }
                case "w":
                    {
                        return PermissionType.Write;
                    }
                case "d":
                    {
                        return PermissionType.Delete;
                    }
                case "x":
                    {
                        return PermissionType.Execute;
                    }
            }
            return PermissionType.Default;
        }

        /// <summary>
        /// Expects a one-letter access type followed by a colon: with "rw:rooms" the type is "rw"
        /// (mapped to Default) and the value ":rooms", which matches no case. Text shorter than two
        /// characters throws from Substring, which RetrievePermission catches.
        /// </summary>
        private void ParsingPermission(string jsonInfo)
        {
            string permissionType = jsonInfo.Split(':')[0]; // permission type (r : Read, d : Delete)
            string value = jsonInfo.Substring(2); // skip "r:" or "d:" from (r:locations)

            // Matching is exact and case-sensitive; e.g. "w:devices:roomId" gives permissionType
            // "w" and value "devices:roomId", so the Write value is OR-ed into DevicesRoomId.
            switch (value)
            {
                case "locations":
                    {
                        Locations |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "rooms":
                    {
                        Rooms |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "devices":
                    {
                        Devices |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "scenes":
                    {
                        Scenes |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                // The resource text "rules" is stored in Routines, and "modes" below in
                // LocationsMode.
                case "rules":
                    {
                        Routines |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "installedapps":
                    {
                        InstalledApps |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "grant:locationShare":
                    {
                        GrantLocationShare |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "modes":
                    {
                        LocationsMode |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "locations:currentmode":
                    {
                        LocationsCurrentMode |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "locations:geo":
                    {
                        LocationsGeo |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "linkedplaces":
                    {
                        LinkedPlaces |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "linkedplaces:geo":
                    {
                        LinkedPlacesGeo |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "devices:locationId":
                    {
                        DevicesLocationId |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
                case "devices:roomId":
                    {
                        DevicesRoomId |= GetPermissionTypeEnum(permissionType);
                    }
                    break;
            }
        }

        /// <summary>
        /// Lists all fourteen permission properties; JsonData is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{Locations:{0}, Rooms:{1}, Devices:{2}, Scenes:{3}, Routines:{4}, InstalledApps:{5}, GrantLocationShare:{6}, LocationsMode:{7}, LocationsCurrentMode:{8}, LocationsGeo:{9}, LinkedPlaces:{10}, LinkedPlacesGeo:{11}, DevicesLocationId:{12}, DevicesRoomId:{13}}}",
                Locations, Rooms, Devices, Scenes, Routines, InstalledApps, GrantLocationShare, LocationsMode, LocationsCurrentMode, LocationsGeo, LinkedPlaces, LinkedPlacesGeo, DevicesLocationId, DevicesRoomId);
        }
    }
}
