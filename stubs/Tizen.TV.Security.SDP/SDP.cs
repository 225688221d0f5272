// Stand-in for the TV's secure data provisioning (Tizen.TV.Security.SDP): installs a module's key
// blob from a file of the device image. Results: 0 installed, -1 the file is missing.
using System;
using System.IO;

namespace Tizen.TV.Security.SDP
{
    public static class SDP
    {
        public static class API
        {
            public static int InstallFromFile(string path)
            {
                return File.Exists(path) ? 0 : -1;
            }
        }
    }
}
