/*
 * Turns a JSON array of permission strings into one flag value per resource. Each element is read
 * as a one-letter access code, a colon and a resource name. The code is mapped to a PermissionType
 * and OR-ed into that resource's property, so several grants for the same resource add up. The raw
 * input is kept in JsonData, and the combined result is logged through ToString once parsing ends.
 * The parameterless constructor parses nothing and leaves every property at its default.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class Permission : IPermission
    {
        /// <summary>
        /// Each permission property starts at the zero value of PermissionType. It only gains bits
        /// through OR as matching entries are parsed, and nothing here clears a bit once it is set.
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
        /// Holds the exact string given to the parsing constructor, even when that string fails to
        /// parse. It is null after the parameterless constructor.
        /// </summary>
        public string JsonData { get; set; }

        public Permission()
        {
            Logger.Info("Default Constructor");
        }

        public Permission(string permissionJson)
        {
            RetrievePermission(permissionJson);
        }

        private void RetrievePermission(string permissionJson)
        {
            JsonData = permissionJson;
            Logger.Info("JsonData : " + JsonData);
            // Any exception ends the loop, whether from malformed JSON or from a too-short element
            // in ParsingPermission. Entries handled before it keep their effect, the rest are
            // skipped, and the constructor still returns normally.
            try
            {
                JArray jsonArr = JArray.Parse(permissionJson);
                foreach (var jarr in jsonArr)
                {
                    // For a string element, JToken.ToString gives the bare text without JSON
                    // quotes, for example r:locations, which is the form ParsingPermission
                    // expects.
                    ParsingPermission(jarr.ToString());
                }
            }
            catch (Exception jsonException)
            {
                Logger.Error("RetrievePermission failed - " + jsonException.Message);
            }
            Logger.Info("All Permission : " + ToString());
        }

        /// <summary>
        /// Maps the one-letter access code to a PermissionType. Any other text, including an empty
        /// or multi-letter code, gives PermissionType.Default.
        /// </summary>
        private PermissionType GetPermissionTypeEnum(string type)
        {
            PermissionType permissionType;
            switch (type)
            {
                case "r":
                    permissionType = PermissionType.Read;
                    break;
                case "w":
                    permissionType = PermissionType.Write;
                    break;
                case "d":
                    permissionType = PermissionType.Delete;
                    break;
                case "x":
                    permissionType = PermissionType.Execute;
                    break;
                default:
                    permissionType = PermissionType.Default;
                    break;
            }
            return permissionType;
        }

        private void ParsingPermission(string jsonInfo)
        {
            // The type is the text before the first colon, and the resource is everything after
            // the first two characters. This assumes a single-letter code plus a colon:
            // r:locations:geo gives type r and resource locations:geo. A string shorter than two
            // characters makes Substring throw, and the caller's catch handles that.
            var firstSplit = jsonInfo.Split(':');
            var permissionType = firstSplit[0];
            var resource = jsonInfo.Substring(2);
            // Resource names must match exactly, including case. The entry rules feeds Routines
            // and modes feeds LocationsMode, while an unknown resource changes nothing. Repeated
            // entries combine, so r:devices followed by w:devices leaves Devices holding Read OR
            // Write.
            switch (resource)
            {
                case "locations":
                    Locations |= GetPermissionTypeEnum(permissionType);
                    break;
                case "rooms":
                    Rooms |= GetPermissionTypeEnum(permissionType);
                    break;
                case "devices":
                    Devices |= GetPermissionTypeEnum(permissionType);
                    break;
                case "scenes":
                    Scenes |= GetPermissionTypeEnum(permissionType);
                    break;
                case "rules":
                    Routines |= GetPermissionTypeEnum(permissionType);
                    break;
                case "installedapps":
                    InstalledApps |= GetPermissionTypeEnum(permissionType);
                    break;
                case "grant:locationShare":
                    GrantLocationShare |= GetPermissionTypeEnum(permissionType);
                    break;
                case "modes":
                    LocationsMode |= GetPermissionTypeEnum(permissionType);
                    break;
                case "locations:currentmode":
                    LocationsCurrentMode |= GetPermissionTypeEnum(permissionType);
                    break;
                case "locations:geo":
                    LocationsGeo |= GetPermissionTypeEnum(permissionType);
                    break;
                case "linkedplaces":
                    LinkedPlaces |= GetPermissionTypeEnum(permissionType);
                    break;
                case "linkedplaces:geo":
                    LinkedPlacesGeo |= GetPermissionTypeEnum(permissionType);
                    break;
                case "devices:locationId":
                    DevicesLocationId |= GetPermissionTypeEnum(permissionType);
                    break;
                case "devices:roomId":
                    DevicesRoomId |= GetPermissionTypeEnum(permissionType);
                    break;
            }
        }

        /// <summary>
        /// Builds a single-line, brace-wrapped listing of every resource flag, used for the summary
        /// log after parsing. JsonData is not included.
        /// </summary>
        public override string ToString()
        {
            return new StringBuilder().Append("{")
                .Append("Locations:").Append(Locations)
                .Append(", Rooms:").Append(Rooms)
                .Append(", Devices:").Append(Devices)
                .Append(", Scenes:").Append(Scenes)
                .Append(", Routines:").Append(Routines)
                .Append(", InstalledApps:").Append(InstalledApps)
                .Append(", GrantLocationShare:").Append(GrantLocationShare)
                .Append(", LocationsMode:").Append(LocationsMode)
                .Append(", LocationsCurrentMode:").Append(LocationsCurrentMode)
                .Append(", LocationsGeo:").Append(LocationsGeo)
                .Append(", LinkedPlaces:").Append(LinkedPlaces)
                .Append(", LinkedPlacesGeo:").Append(LinkedPlacesGeo)
                .Append(", DevicesLocationId:").Append(DevicesLocationId)
                .Append(", DevicesRoomId:").Append(DevicesRoomId)
                .Append("}").ToString();
        }
    }
}
