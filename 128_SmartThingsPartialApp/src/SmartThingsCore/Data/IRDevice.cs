/*
 * Data holder for a detected device, with identity based only on DeviceId. Equality, hashing and
 * ordering all use DeviceId, so two instances with the same id are treated as the same device even
 * if their other properties differ.
 */
using System;

namespace SmartThingsPartialApp.SmartThingsCore.Data
{
    public class IRDevice : IComparable<IRDevice>
    {
        public string DeviceId { get; set; }
        public string Name { get; set; }
        public string StateText { get; set; } = string.Empty;
        public string CodeSet { get; set; }
        public string DetectionType { get; set; }
        public bool Visible { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// Chains to the id constructor, so DeviceId starts as an empty string rather than null.
        /// </summary>
        public IRDevice() : this(string.Empty) { }

        public IRDevice(string deviceId)
        {
            DeviceId = deviceId;
        }

        /// <summary>
        /// Uses string.CompareTo, which compares according to the current culture, while Equals
        /// compares by ordinal.
        /// </summary>
        public int CompareTo(IRDevice other)
        {
            return DeviceId.CompareTo(other.DeviceId);
        }

        public override int GetHashCode()
        {
            return DeviceId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A non-IRDevice or a null argument gives a null id to compare with, so the result is
            // false.
            return DeviceId.Equals((obj as IRDevice)?.DeviceId);
        }

        public override string ToString()
        {
            return $"{{DeviceId:{DeviceId}, Name:{Name}, CodeSet:{CodeSet}, DetectionType:{DetectionType}, Visible:{Visible}, Index:{Index}, StateText:{StateText}}}";
        }
    }
}
