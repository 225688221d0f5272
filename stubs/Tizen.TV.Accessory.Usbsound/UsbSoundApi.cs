// Stand-in for the TV's USB sound device service (Tizen.TV.Accessory.Usbsound): the stand-in's TV
// has no USB headset plugged in.
using System;

namespace Tizen.TV.Accessory.Usbsound
{
    public class UsbSoundStateChangeEvent : EventArgs
    {
    }

    public static class UsbSoundApi
    {
        /// <summary>One USB sound device as the service lists it.</summary>
        public struct UsbSoundDeviceListInfo
        {
            public string Product;
        }

        public static event EventHandler<UsbSoundStateChangeEvent> UsbSoundStateChanged;

        public static UsbSoundDeviceListInfo[] UsbSoundServiceGetDeviceListInfo(out int count)
        {
            count = 0;
            return new UsbSoundDeviceListInfo[0];
        }
    }
}
