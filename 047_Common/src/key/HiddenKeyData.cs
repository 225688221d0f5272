/*
 * Plain data holder with public mutable fields: a string array, a name, two flags and three
 * integer counters.
 */
namespace Common.key
{
    internal class HiddenKeyData
    {
        public string[] hiddenKeys = null;
        public string hiddenKeyName = null;
        public bool needSave = false;
        public bool active = false;
        public int hiddenCurrKeyStep = 0; // current key index of hiddenKeys.
        public int hiddenCurrIterStep = 0;
        public int hiddenKeyIterCount = 0;
    }
}
