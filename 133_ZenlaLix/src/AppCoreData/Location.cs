/*
 * Holds a location's id, name, owner and the permission held there, plus two launch-related flags;
 * equality and hashing use LocationId only.
 */
using System;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class Location : ICloneable
    {
        public string LocationId { get; set; }

        public string Name { get; set; }

        public string OwnerName { get; set; }

        public LocationPermissionType PermissionType { get; set; }

        public bool IsNearByTV { get; set; }

        public bool IsLastLocationPreviousLaunching { get; set; }

        /// <summary>
        /// Chains through the id constructor to the four-argument one, so new Location() has an
        /// empty id, an empty name and owner, and Owner permission.
        /// </summary>
        public Location() : this(string.Empty)
        {
        }

        public Location(string id) : this(id, string.Empty, string.Empty, LocationPermissionType.Owner)
        {
        }

        public Location(string id, string name, string ownerName, LocationPermissionType ownerType)
        {
            this.LocationId = id;
            this.Name = name;
            this.OwnerName = ownerName;
            this.PermissionType = ownerType;
        }

        public object Clone()
        {
            // Starts from those constructor defaults, then overwrites all six properties, so none
            // of the defaults survive.
            Location location = new Location
            {
                LocationId = this.LocationId,
                Name = this.Name,
                OwnerName = this.OwnerName,
                PermissionType = this.PermissionType,
                IsNearByTV = this.IsNearByTV,
                IsLastLocationPreviousLaunching = this.IsLastLocationPreviousLaunching
            };
            return location;
        }

        public override int GetHashCode()
        {
            return this.LocationId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Needs a non-null LocationId; an argument that is not a Location gives false.
            return this.LocationId.Equals((obj as Location)?.LocationId);
        }

        public override string ToString()
        {
            // IsNearByTV is left out.
            return $"{{LocationId:{this.LocationId}, Name:{this.Name}, OwnerName:{this.OwnerName}, PermissionType:{this.PermissionType}, IsLastLocationPreviousLaunching:{this.IsLastLocationPreviousLaunching}}}";
        }
    }
}
