/*
 * Holds an app name, a lower-request flag and string key-value parameters, each starting non-null.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class WindowLowerInfo
    {
        public string appName = "";
        public bool isLowerRequested = false;
        public List<KeyValuePair<string, string>> param = new List<KeyValuePair<string, string>>();
    }
}
