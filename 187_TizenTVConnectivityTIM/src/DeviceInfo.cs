/*
 * Carries one device found during a scan. Its setters are internal, so only this assembly fills it
 * in.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Connectivity.TIM
{
    public class DeviceInfo
    {
        public string Name { get; internal set; }
        public string Address { get; internal set; }
        public string UniqueID { get; internal set; }
        public string ExtraData { get; internal set; }
        public int RSSI { get; internal set; }
    }
}
