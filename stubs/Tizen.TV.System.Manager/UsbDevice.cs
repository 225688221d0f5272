// Stand-in for the TV's USB device service. The attached devices come from the run's settings:
//   usb.<n>.mount=<folder>  usb.<n>.name=<text>  usb.<n>.class=storage|video|...  usb.<n>.vendor=<id>  usb.<n>.product=<id>
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.System.Manager
{
    public enum UsbClassE
    {
        All = 0,
        Storage,
        Video,
        Audio,
        Hid,
    }

    public class UsbDeviceData
    {
        readonly string n;

        internal UsbDeviceData(string n)
        {
            this.n = n;
        }

        string Get(string field, string fallback = "") => Host.Setting("usb." + n + "." + field, fallback);

        public string GetMountPath() => Get("mount");
        public string GetDeviceName() => Get("name", "USB" + n);
        public string GetProduct() => Get("productname", GetDeviceName());
        public string GetVendor() => Get("vendorname");
        public int GetVendorId() => int.TryParse(Get("vendor", "0"), out var v) ? v : 0;
        public int GetProductId() => int.TryParse(Get("product", "0"), out var v) ? v : 0;
        public string GetDevicePath() => Get("path", "/dev/sd" + (char)('a' + (int.TryParse(n, out var i) ? i : 0)));

        internal UsbClassE Class => Enum.TryParse<UsbClassE>(Get("class", "storage"), true, out var c) ? c : UsbClassE.Storage;
    }

    public class UsbDeviceActionEventArgs : EventArgs
    {
        public string Action { get; set; }
        public UsbDeviceData UsbDevice { get; set; }
    }

    public class UsbDeviceEventArgs : UsbDeviceActionEventArgs
    {
    }

    public static class UsbDevice
    {
        public static event EventHandler<UsbDeviceActionEventArgs> UsbConnected;

        public static List<UsbDeviceData> GetDeviceList() => GetDeviceList(UsbClassE.All);

        public static List<UsbDeviceData> GetDeviceList(UsbClassE usbClass)
        {
            var list = new List<UsbDeviceData>();
            for (int n = 0; n < 16; n++)
            {
                if (Host.Setting("usb." + n + ".mount") == null && Host.Setting("usb." + n + ".name") == null)
                {
                    continue;
                }
                var device = new UsbDeviceData(n.ToString());
                if (usbClass == UsbClassE.All || device.Class == usbClass)
                {
                    list.Add(device);
                }
            }
            return list;
        }
    }
}
