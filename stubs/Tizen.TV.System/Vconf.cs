// Stand-in for the TV's system settings store (vconf): values kept in memory, first read from the
// run's settings file; each write prints `setting: key=value` and calls the key's listeners on the
// main loop with a native key node, as the platform does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.TV.System
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VconfKeyNode
    {
        public IntPtr keyname;
        public VconfType type;
        public IntPtr value;

        /// <summary>The value union as the platform's node names its members.</summary>
        public int intValue => (int)(long)value;
        public int boolValue => (int)(long)value;
        public IntPtr strValue => value;
    }

    /// <summary>The types a key node holds, as the platform numbers them.</summary>
    public enum VconfType
    {
        VCONF_TYPE_STRING = 40,
        VCONF_TYPE_INT = 41,
        VCONF_TYPE_DOUBLE = 42,
        VCONF_TYPE_BOOL = 43,
    }

    public static class Vconf
    {
        public enum Result
        {
            VCONF_OK = 0,
            VCONF_ERROR = -1,
            VCONF_ERROR_WRONG_PREFIX = -2,
            VCONF_ERROR_WRONG_TYPE = -3,
            VCONF_ERROR_WRONG_VALUE = -4,
            VCONF_ERROR_NOT_INITIALIZED = -5,
            VCONF_ERROR_NO_MEM = -6,
            VCONF_ERROR_FILE_PERM = -11,
            VCONF_ERROR_FILE_BUSY = -12,
            VCONF_ERROR_FILE_NO_MEM = -13,
            VCONF_ERROR_FILE_NO_ENT = -14,
        }

        /// <summary>The types a key node holds, as the platform numbers them.</summary>
        public const int VCONF_TYPE_STRING = 40;
        public const int VCONF_TYPE_INT = 41;
        public const int VCONF_TYPE_DOUBLE = 42;
        public const int VCONF_TYPE_BOOL = 43;

        public delegate void VconfCallBack(IntPtr node, IntPtr userData);

        static readonly Dictionary<string, List<(VconfCallBack cb, IntPtr data)>> listeners = new Dictionary<string, List<(VconfCallBack, IntPtr)>>();

        static bool TryRead(string key, out string value)
        {
            value = key == null ? null : Host.Setting(key);
            return value != null;
        }

        static int Write(string key, string value, int type)
        {
            if (string.IsNullOrEmpty(key))
            {
                return (int)Result.VCONF_ERROR;
            }
            lock (Host.Settings)
            {
                Host.Settings[key] = value;
            }
            Host.Print("setting", key + "=" + value);
            Notify(key, value, type);
            return (int)Result.VCONF_OK;
        }

        /// <summary>
        /// Another app on the TV writes the key (the launcher's `setting key=value`): kept and
        /// passed to the listeners as an int, a bool (true/false) or a string node; not printed.
        /// </summary>
        internal static void WriteFromOutside(string key, string value)
        {
            lock (Host.Settings)
            {
                Host.Settings[key] = value;
            }
            int type = value == "true" || value == "false" ? VCONF_TYPE_BOOL
                : int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) ? VCONF_TYPE_INT : VCONF_TYPE_STRING;
            Notify(key, value, type);
        }

        static void Notify(string key, string value, int type)
        {
            List<(VconfCallBack cb, IntPtr data)> list;
            lock (listeners)
            {
                if (!listeners.TryGetValue(key, out var found))
                {
                    return;
                }
                list = new List<(VconfCallBack, IntPtr)>(found);
            }
            Host.Loop.Post(() =>
            {
                foreach (var (cb, data) in list)
                {
                    IntPtr node = MakeNode(key, value, type);
                    try
                    {
                        cb(node, data);
                    }
                    finally
                    {
                        FreeNode(node);
                    }
                }
            });
        }

        static IntPtr MakeNode(string key, string value, int type)
        {
            // A double key's node holds its text run through ParseInt here: "2" gives 2, but "1.5"
            // gives 0. In vconf, a double node holds the double itself in its value union.
            var node = new VconfKeyNode
            {
                keyname = Marshal.StringToHGlobalAnsi(key),
                type = (VconfType)type,
                value = type == VCONF_TYPE_STRING ? Marshal.StringToHGlobalAnsi(value) : (IntPtr)ParseInt(value),
            };
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf<VconfKeyNode>());
            Marshal.StructureToPtr(node, p, false);
            return p;
        }

        static void FreeNode(IntPtr p)
        {
            var node = Marshal.PtrToStructure<VconfKeyNode>(p);
            Marshal.FreeHGlobal(node.keyname);
            if ((int)node.type == VCONF_TYPE_STRING)
            {
                Marshal.FreeHGlobal(node.value);
            }
            Marshal.FreeHGlobal(p);
        }

        static int ParseInt(string value)
        {
            if (value == "true")
            {
                return 1;
            }
            if (value == "false")
            {
                return 0;
            }
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;
        }

        /// <summary>The key's value; an empty string when the key is not set.</summary>
        public static string GetString(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            return TryRead(key, out var v) ? v : "";
        }

        public static int GetInt(string key, out int value)
        {
            bool found = TryRead(key, out var v);
            value = found ? ParseInt(v) : 0;
            return found ? (int)Result.VCONF_OK : (int)Result.VCONF_ERROR;
        }

        public static int GetBool(string key, out bool value)
        {
            bool found = TryRead(key, out var v);
            value = found && ParseInt(v) != 0;
            return found ? (int)Result.VCONF_OK : (int)Result.VCONF_ERROR;
        }

        public static int GetDouble(string key, out double value)
        {
            bool found = TryRead(key, out var v);
            value = found && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
            return found ? (int)Result.VCONF_OK : (int)Result.VCONF_ERROR;
        }

        public static int SetString(string key, string value) => Write(key, value ?? "", VCONF_TYPE_STRING);
        public static int SetInt(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture), VCONF_TYPE_INT);
        public static int SetBool(string key, bool value) => Write(key, value ? "1" : "0", VCONF_TYPE_BOOL);
        public static int SetDouble(string key, double value) => Write(key, value.ToString(CultureInfo.InvariantCulture), VCONF_TYPE_DOUBLE);

        public static Task<int> SetStringAsync(string key, string value) => Task.FromResult(SetString(key, value));
        public static Task<int> SetIntAsync(string key, int value) => Task.FromResult(SetInt(key, value));

        public static int NotifyKeyChanged(string key, VconfCallBack callback) => NotifyKeyChanged(key, callback, IntPtr.Zero);

        public static int NotifyKeyChanged(string key, VconfCallBack callback, IntPtr userData)
        {
            if (key == null || callback == null)
            {
                return (int)Result.VCONF_ERROR;
            }
            lock (listeners)
            {
                if (!listeners.TryGetValue(key, out var list))
                {
                    listeners[key] = list = new List<(VconfCallBack, IntPtr)>();
                }
                list.Add((callback, userData));
            }
            return (int)Result.VCONF_OK;
        }

        public static int IgnoreKeyChanged(string key, VconfCallBack callback)
        {
            lock (listeners)
            {
                if (key != null && listeners.TryGetValue(key, out var list))
                {
                    list.RemoveAll(l => l.cb == callback);
                }
            }
            return (int)Result.VCONF_OK;
        }

        public static int UnSetKeyChanged(string key)
        {
            lock (listeners)
            {
                if (key != null)
                {
                    listeners.Remove(key);
                }
            }
            return (int)Result.VCONF_OK;
        }

        public static string KeynodeGetName(ref VconfKeyNode node) => Marshal.PtrToStringAnsi(node.keyname);
        public static int KeynodeGetInt(ref VconfKeyNode node) => (int)node.type == VCONF_TYPE_STRING ? 0 : (int)node.value;
        public static int KeynodeGetBool(ref VconfKeyNode node) => KeynodeGetInt(ref node) != 0 ? 1 : 0;
        public static string KeynodeGetStr(ref VconfKeyNode node) => (int)node.type == VCONF_TYPE_STRING ? Marshal.PtrToStringAnsi(node.value) : null;
    }
}
