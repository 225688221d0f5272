/*
 * Static helpers building native string and byte structures: DbfStringSet fills a dbf_string_t
 * with the string and its character count, so "key" gives size 3, and the other two forward to
 * DbfUtilImpl.Instance.
 */
namespace Tizen.TV.GarvoTix
{
    internal class DigitalButlerUtilAPI
    {
        internal static dbf_string_t DbfStringNew(string str, uint size)
        {
            return DbfUtilImpl.Instance.DbfStringNew(str, size);
        }

        internal static dbf_string_t DbfStringSet(string str)
        {
            dbf_string_t aString;
            aString.str = str;
            aString.size = (uint) str.Length;
            return aString;
        }

        internal static dbf_bytes_t DbfBytesSet(byte[] bytes, uint size)
        {
            return DbfUtilImpl.Instance.DbfBytesSet(bytes, size);
        }
    }
}
