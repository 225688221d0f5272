// Stand-in for the content service's storage side (Tizen.TV.Multimedia.ContentService.StorageList,
// StorageItem, StorageMgr): the storages come from the run's settings. USB mass storages are the
// `usb.<n>.*` devices (mount, name, vendor, serial, size); cameras are `ptp.<n>.mount=`,
// `ptp.<n>.name=`, `ptp.<n>.serial=`; DLNA servers are `dlna.<n>.id=`, `dlna.<n>.name=` and
// `dlna.<n>.path=<folder standing for the server's content>`. A list request whose source is
// SOURCE_DLNA or SOURCE_PTP browses that folder. The DLNA service connects at once when it is
// started. Device add/remove callbacks are kept (no device comes or goes during a run).
using System;
using System.Collections.Generic;
using System.IO;
using StubHost;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static class Storages
    {
        internal sealed class Info
        {
            public string Id;
            public string Name;
            public string MountPath;
            public string Serial;
            public string Vendor;
            public int Index;
            public StorageClass Class;
            public StorageDeviceType Type;
        }

        static IEnumerable<Info> Read(string prefix, StorageDeviceType type)
        {
            for (int n = 0; n < 16; n++)
            {
                string key = prefix + "." + n + ".";
                string mount = Host.Setting(key + (type == StorageDeviceType.Dlna ? "path" : "mount"));
                if (mount == null)
                {
                    continue;
                }
                yield return new Info
                {
                    Id = Host.Setting(key + "id", type == StorageDeviceType.ExternalDevice ? mount : prefix + n),
                    Name = Host.Setting(key + "name", (type == StorageDeviceType.Dlna ? "DLNA" : type == StorageDeviceType.Ptp ? "Camera" : "USB") + n),
                    MountPath = mount,
                    Serial = Host.Setting(key + "serial", prefix + "-serial-" + n),
                    Vendor = Host.Setting(key + "vendorname", Host.Setting(key + "vendor", "")),
                    Index = n,
                    Class = type == StorageDeviceType.Ptp ? StorageClass.Ptp : type == StorageDeviceType.Dlna ? StorageClass.Dlna : StorageClass.MassStorage,
                    Type = type,
                };
            }
        }

        internal static List<Info> List(StorageDeviceType type)
        {
            var list = new List<Info>();
            switch (type)
            {
                case StorageDeviceType.ExternalDevice: list.AddRange(Read("usb", type)); break;
                case StorageDeviceType.Ptp: list.AddRange(Read("ptp", type)); break;
                case StorageDeviceType.Dlna: list.AddRange(Read("dlna", type)); break;
            }
            return list;
        }

        internal static List<Info> All()
        {
            var list = List(StorageDeviceType.ExternalDevice);
            list.AddRange(List(StorageDeviceType.Ptp));
            list.AddRange(List(StorageDeviceType.Dlna));
            return list;
        }

        /// <summary>
        /// The folder a list request browses: for DLNA the server's folder (named by its id or
        /// name) or, inside it, the folder the request's folder id names ("/" is the server's
        /// root); for a camera its folder or a folder inside it; else the scan path itself.
        /// </summary>
        internal static string FolderOf(string source, string scanPath, string folderId)
        {
            string root = null;
            if (source == "SOURCE_DLNA")
            {
                root = List(StorageDeviceType.Dlna).Find(s => s.Id == scanPath || s.Name == scanPath)?.MountPath;
            }
            else if (source == "SOURCE_PTP")
            {
                var cameras = List(StorageDeviceType.Ptp);
                root = cameras.Count > 0 ? cameras[0].MountPath : null;
            }
            else
            {
                return scanPath;
            }
            if (root != null && !string.IsNullOrEmpty(folderId) && folderId != "/"
                && Path.GetFullPath(folderId).StartsWith(Path.GetFullPath(root), StringComparison.Ordinal) && Directory.Exists(folderId))
            {
                return folderId;
            }
            return root;
        }

        internal static string IdOf(string mountPath)
        {
            foreach (var s in All())
            {
                if (s.MountPath == mountPath)
                {
                    return s.Id;
                }
            }
            return null;
        }
    }

    public class StorageList : IDisposable
    {
        internal readonly List<Storages.Info> Items;

        public StorageList(StorageDeviceType type)
        {
            Items = Storages.List(type);
        }

        public int GetListCount() => Items.Count;

        public void Dispose()
        {
        }
    }

    public class StorageItem : IDisposable
    {
        readonly Storages.Info info;

        public StorageItem(StorageList list, int index)
        {
            info = list.Items[index];
        }

        /// <summary>The storage an event names (its position among all storages).</summary>
        public StorageItem(StorageHandle handle)
        {
            var all = Storages.All();
            int i = (int)handle.Handle;
            info = i >= 0 && i < all.Count ? all[i] : new Storages.Info { Id = "", Name = "", MountPath = "", Serial = "", Vendor = "" };
        }

        public string Id => info.Id;
        public string Name => info.Name;
        public string MountPath => info.MountPath;
        public string SerialNumber => info.Serial;
        public string Vendor => info.Vendor;
        public int Index => info.Index;
        /// <summary>The device number on its USB bus (its index here; 0 for DLNA).</summary>
        public int Address => info.Type == StorageDeviceType.Dlna ? 0 : info.Index + 1;
        /// <summary>The USB bus number (1; 0 for DLNA).</summary>
        public int Bus => info.Type == StorageDeviceType.Dlna ? 0 : 1;
        public StorageClass Class => info.Class;

        public ulong TotalSize => Drive(d => (ulong)d.TotalSize);
        public ulong AvailableSize => Drive(d => (ulong)d.AvailableFreeSpace);

        ulong Drive(Func<DriveInfo, ulong> read)
        {
            try
            {
                return Directory.Exists(info.MountPath) ? read(new DriveInfo(Path.GetFullPath(info.MountPath))) : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public void Dispose()
        {
        }
    }

    public static class StorageMgr
    {
        static StoragesNotificationCB usbCallback;
        static StoragesNotificationCB dlnaCallback;

        public static ErrorCode SetUsbCallBack(StoragesNotificationCB cb, IntPtr userData)
        {
            usbCallback = cb;
            return ErrorCode.None;
        }

        public static ErrorCode UnsetUsbCallback()
        {
            usbCallback = null;
            return ErrorCode.None;
        }

        public static ErrorCode SetDlnaCallback(StoragesNotificationCB cb, IntPtr userData)
        {
            dlnaCallback = cb;
            return ErrorCode.None;
        }

        public static ErrorCode UnsetDlnaCallback()
        {
            dlnaCallback = null;
            return ErrorCode.None;
        }

        /// <summary>Starts the DLNA service; it reports itself connected from a worker thread.</summary>
        public static ErrorCode InitDlnaService(AsfServiceConnectorCB cb, IntPtr userData)
        {
            global::System.Threading.Tasks.Task.Run(() => cb?.Invoke(AsfServiceConnectorState.Connected, userData));
            return ErrorCode.None;
        }

        public static ErrorCode CloseDlnaService(AsfServiceConnectorCB cb, IntPtr userData)
        {
            return ErrorCode.None;
        }
    }
}
