/*
 * Identifies a TV mode by a pair of antenna mode and service mode, and compares those two values
 * rather than references. GetId packs both into one ulong, and GetHashCode is built from that id.
 * Equals and != are both defined through ==, so all equality checks agree. The default and
 * null-copy constructors both give Undefined and Unknown.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Tv mode is an identifier struct by antenna mode and service mode
    /// </summary>
    public class TvMode
    {
        [Tag(Tag.AntennaMode)]
        private AntennaMode _antennaMode;
        [Tag(Tag.ServiceMode)]
        private ServiceMode _serviceMode;

        public AntennaMode antennaMode { get { return _antennaMode; } set { _antennaMode = value; } }
        public ServiceMode serviceMode { get { return _serviceMode; } set { _serviceMode = value; } }

        public enum Tag
        {
            AntennaMode,
            ServiceMode
        }

        public TvMode()
        {
            antennaMode = AntennaMode.Undefined;
            serviceMode = ServiceMode.Unknown;
        }

        public TvMode(AntennaMode AntennaMode, ServiceMode ServiceMode)
        {
            antennaMode = AntennaMode;
            serviceMode = ServiceMode;
        }

        /// <summary>
        /// Copying from null gives the default Undefined/Unknown mode instead of throwing.
        /// </summary>
        public TvMode(TvMode that)
        {
            if (that != null)
            {
                antennaMode = that.antennaMode;
                serviceMode = that.serviceMode;
            }
            else
            {
                antennaMode = AntennaMode.Undefined;
                serviceMode = ServiceMode.Unknown;
            }
        }

        public ulong GetId()
        {
            // Shift binds tighter than &, and & binds tighter than |. The low 8 bits of the
            // antenna value go to bits 16 to 23, and the low 16 bits of the service value fill
            // bits 0 to 15. For example, antenna 3 and service 5 give 0x30005, which is 196613.
            // Values that differ only above those bits produce the same id.
            return ((ulong)antennaMode & 0xFF) << 16 | (ulong)serviceMode & 0xFFFF;
        }

        public static bool operator== (TvMode lhs, TvMode rhs)
        {
            // The null checks use "is null", so they do not call this operator again and cannot
            // recurse.
            if (lhs is null && rhs is null)
            {
                return true;
            }
            else if (lhs is null || rhs is null)
            {
                return false;
            }

            return lhs.antennaMode == rhs.antennaMode &&
            lhs.serviceMode == rhs.serviceMode;
        }

        public static bool operator!= (TvMode lhs, TvMode rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            if (obj is TvMode)
            {
                // When obj is a TvMode, this defers to ==, so Equals compares the same two fields.
                return this == obj as TvMode;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equal modes always produce equal ids, so this hash is consistent with ==. Different
            // modes can still collide.
            return GetId().GetHashCode();
        }

    }
}
