/*
 * Holds one reply to a mobile setup command as command, result and error strings, and turns itself
 * into JSON through Json_Util.Serialize.
 */
using CSAccount.Common_Util;

namespace com.quavilor.tv.CSAccount.TVRegister
{
    public class MobileOOBEData
    {
        public MobileOOBEData() {}

        public string command { get; set; } = null;

        public string result { get; set; } = null;

        public string error { get; set; } = null;

        public override string ToString()
        {
            return Json_Util.Serialize(this);
        }
    }
}
