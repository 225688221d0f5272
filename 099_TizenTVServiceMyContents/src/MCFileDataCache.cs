/*
 * Declares a callback type that takes one string key and returns nothing.
 */
namespace Tizen.TV.Service.MyContents
{
    public delegate void CacheRemoveCallback(string key);
}
