/*
 * Two choices, by file or by reference; BY_FILE is 0.
 */
namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public enum write_location
    {
        BY_FILE,
        BY_REFERENCE
    }
}
