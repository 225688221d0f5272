// Example of 040 (Magicinfo): attaches a USB stick that it makes (a folder, through the USB
// settings), lists the USB storage through EPStorageAPI, and asks the signage settings.
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.Magicinfo.EpCommonApi;
using Tizen.TV.Service.Magicinfo.EpEventManagerInterface;

static class Program
{
    static int Main(string[] args)
    {
        // When Relaunched returns true, its code becomes the process's exit code and nothing else
        // runs.
        if (StubHost.Preload.Relaunched(args, out int code))
        {
            return code;
        }
        StubHost.Native.Install(AppContext.BaseDirectory);

        // The process id keeps parallel runs apart. The folder becomes the mount of usb.0, named
        // SIGNAGE.
        string stick = Path.Combine(Path.GetTempPath(), "magicinfo-usb-" + Environment.ProcessId);
        Directory.CreateDirectory(stick);
        StubHost.Host.Settings["usb.0.mount"] = stick;
        StubHost.Host.Settings["usb.0.name"] = "SIGNAGE";

        var storage = new EPStorageAPI();
        Console.WriteLine("IsSupport: " + storage.IsSupport() + ", USB count: " + storage.GetUSBCount());
        var list = new List<UsbInfo>();
        // GetUSBList fills the list passed by ref. Each entry's id is then resolved back to a path
        // with GetUSBPathByID.
        storage.GetUSBList(ref list);
        foreach (var usb in list)
        {
            Console.WriteLine("USB: " + usb.displayName + " id " + usb.usbId + " partition " + usb.partitionIndex + " at " + usb.mountPath);
            string path = "";
            storage.GetUSBPathByID(usb.usbId, ref path);
            Console.WriteLine("GetUSBPathByID(" + usb.usbId + "): " + path);
        }
        Console.WriteLine("GetDefaultStoragePath: " + ep_setting.GetDefaultStoragePath());
        // Directory.Delete without recursion needs an empty folder; nothing is written into it.
        Directory.Delete(stick);
        return 0;
    }
}
