/*
 * Holds an activity's index, name and per-key support flags as plain fields.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class MbrCacheEntry
    {
        public int ActivityIndex;
        public string ActivityName;
        public bool[] SupportedKeyMap;
    }
}
