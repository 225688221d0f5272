using static Tizen.Log;

// All DBF APIs are contained in the Tizen.TV.SmartThings namespace
namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// Pairs a string with an explicit size so callers pass both together.
    /// </summary>
    internal struct dbf_string_t
    {
        internal string str;
        internal uint size;

        internal dbf_string_t(string st, uint sz)
        {
            str = st;
            size = sz;
        }

        /// <summary>
        /// The int overload casts without a check, so a negative size wraps to a very large uint,
        /// for example -1 becomes 4294967295.
        /// </summary>
        internal dbf_string_t(string st, int sz)
        {
            str = st;
            size = (uint)sz;
        }
    }
}
