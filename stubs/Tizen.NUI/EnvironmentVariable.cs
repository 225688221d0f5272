// Stand-in for the UI toolkit's environment settings: they are set in the process environment
// (nothing reads them here).
using System;

namespace Tizen.NUI
{
    public static class EnvironmentVariable
    {
        public static string GetEnvironmentVariable(string variable) => Environment.GetEnvironmentVariable(variable);

        public static bool SetEnvironmentVariable(string variable, string value)
        {
            Environment.SetEnvironmentVariable(variable, value);
            return true;
        }
    }
}
