/*
 * Static helpers that build the native string and byte structs. StringSet fills string_t in
 * managed code, while StringNew and BytesSet forward to the UtilImpl singleton.
 */
using System.Text;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// The smartthings util wrapper class.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    internal class SmartthingsUtilAPI
    {
        internal static string_t StringNew(string str, uint size)
        {
            return  UtilImpl.Instance.StringNew(str, size);
        }
        internal static string_t StringSet(string str)
        {
            string_t stringValue;
            stringValue.str = str;
            // Size counts UTF-8 bytes, not chars: "héllo" gives 6.
            stringValue.size = (uint)Encoding.UTF8.GetByteCount(str);

            return stringValue;
        }

        internal static bytes_t BytesSet(byte[] bytes, uint size)
        {
            return UtilImpl.Instance.BytesSet(bytes, size);
        }
    }
}
