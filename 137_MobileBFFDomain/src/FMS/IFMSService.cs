/*
 * Declares a disposable service contract for reading system info by string key as an int, bool or
 * string, reading several entries into one string, and setting lux info.
 */
using MobileBFF.Domain.FMS.Model;
using System.Collections.Generic;

namespace MobileBFF.Domain.FMS
{
    public interface IFMSService : System.IDisposable
    {
        void Dispose();
        int GetSystemInfoInt(string key);
        bool GetSystemInfoBoolean(string key);
        string GetSystemInfoString(string key);
        string GetSystemInfoValues(int entry_count, List<SystemInfoValues> keyNames);
        bool SetLuxInfo(string val);
    }
}
