/*
 * Preloads and warms up a .NET process on Tizen before app code runs. `Preload.Init` reads two
 * vconf keys through native calls, loads an assembly from the configured directory, forces a
 * collection and then requests a no-GC region. `PreloadVConf` copies the native vconf strings into
 * managed UTF-8 strings and releases the native copies through the bridge library.
 * `ActivateGCTracer` creates a `GCEventListener` that subscribes to the runtime's GC events and
 * logs each collection's duration through the native plugin's formatter and debug logger. Each
 * public entry point catches its own exceptions and prints them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Diagnostics.Tracing;
using System.Linq;

namespace Tizen
{
    internal class TtraceLogger
    {
        [DllImport("libdotnet_plugin.so")]
        private static extern IntPtr string_format_test(string fmt, string[] argv, int maxSize);

        [DllImport("libdotnet_plugin.so")]
        internal static extern void print_log_debug(IntPtr msg);

        [DllImport("libdotnet_plugin.so")]
        internal static extern void print_log_info(IntPtr msg);

        /// <summary>
        /// Converts every argument to its string form and lets the native formatter build the
        /// message, with 256 passed as the size limit. A null `args` array skips formatting and
        /// returns `IntPtr.Zero`.
        /// </summary>
        internal static IntPtr StringFormat(string format, params object[] args)
        {
            IntPtr result = IntPtr.Zero;

            if (args != null)
            {
                string[] toStringArgs = new string[args.Length];
                for (int i = 0; i < args.Length; ++i)
                {
                    toStringArgs[i] = args[i].ToString();
                }
                result = string_format_test(format, toStringArgs, 256);
            }
            return result;
        }
    }

    internal class PreloadVConf
    {
        public const string Vconf = "libvconf.so.0";
        public const string CommonBridge = "libdotnet-native-bridge.so";

        [DllImport(Vconf, CharSet=CharSet.Ansi)]
        internal static extern IntPtr vconf_get_str(string key);

        [DllImport(CommonBridge)]
        internal static extern void free_native_data(IntPtr data);

        /// <summary>
        /// Throws on a null key. Otherwise it returns the vconf value as a managed string, or ""
        /// when vconf returns no pointer.
        /// </summary>
        public static string GetString(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("Input value is Null");
            }
            var ptrStr = vconf_get_str(key);
            return PtrToStringUtf8(ptrStr);
        }

        /// <summary>
        /// Finds the length by scanning for the terminating zero byte, so "en" yields 2 bytes. The
        /// native buffer is freed right after copying, so the pointer must not be read again.
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return "";

            int length = 0;
            while (Marshal.ReadByte(ptr, length) != 0) {
                length++;
            }
            if (length == 0) {
                return "";
            }

            byte[] buffer = new byte[length];
            Marshal.Copy(ptr, buffer, 0, length);
            free_native_data(ptr);
            return global::System.Text.Encoding.UTF8.GetString(buffer);
        }
    }

    /// <summary>
    /// Bit values used to build the `EventKeywords` mask for the runtime provider. Only `GC` is
    /// passed in this code.
    /// </summary>
    public enum ClrRuntimeEventKeywords
    {
        GC = 1,
        GCHandle = 0x2,
        Loader = 0x8,
        Jit = 0x10,
        Contention = 0x4000,
        Exceptions = 0x8000,
    }

    /// <summary>
    /// Pairs each GCStart with the following GCEnd, so it assumes the two events arrive strictly
    /// alternating. It also accumulates per-generation pause totals and counts in arrays indexed by
    /// generation 0 to 2.
    /// </summary>
    class GCEventListener : EventListener
    {
        EventSource eventSourceDotNet;
        long timeGCStart = 0;
        string appID = "";
        double[] STWTime = Enumerable.Repeat(0.0, 3).ToArray();
        int[] STWCount = Enumerable.Repeat(0, 3).ToArray();
        /// <summary>
        /// A 1 enables logging for that generation. All three are on unless the flag file overrides
        /// them.
        /// </summary>
        int[] GenFlag = {1, 1, 1};

        public GCEventListener(string appID)
        {
            this.appID = appID;
        }

        private void InitGenerationFlag()
        {
            if(File.Exists("/opt/usr/home/owner/share/gctracer/GenFlag"))
            {
                string genflag = File.ReadAllText("/opt/usr/home/owner/share/gctracer/GenFlag");
                // Only a file of exactly four characters is used. The first three must each be a
                // digit, so "101" followed by one more character disables logging for generation
                // 1.
                if(genflag.Length == 4)
                {
                    GenFlag[0] = int.Parse(genflag.ElementAt(0).ToString());
                    GenFlag[1] = int.Parse(genflag.ElementAt(1).ToString());
                    GenFlag[2] = int.Parse(genflag.ElementAt(2).ToString());
                }
            }
        }

        /// <summary>
        /// Called for each event source, including ones that exist before the listener is
        /// constructed. Only the runtime provider is enabled, at Informational level with the GC
        /// keyword.
        /// </summary>
        protected override void OnEventSourceCreated(EventSource eventSource)
        {
            Console.WriteLine(eventSource.Name);
            if (eventSource.Name.Equals("Microsoft-Windows-DotNETRuntime"))
            {
                InitGenerationFlag();
                EnableEvents(eventSource, EventLevel.Informational, (EventKeywords)ClrRuntimeEventKeywords.GC);
                eventSourceDotNet = eventSource;
            }
        }

        protected override void OnEventWritten(EventWrittenEventArgs eventData)
        {
            if (eventData.EventName.Contains("GCStart"))
            {
                timeGCStart = eventData.TimeStamp.Ticks;
            }
            else if (eventData.EventName.Contains("GCEnd"))
            {
                long timeGCEnd = eventData.TimeStamp.Ticks;
                // Ticks are 100 ns units, so dividing by 10 gives microseconds and by 1000 gives
                // milliseconds: 25,000 ticks becomes 2.5 ms.
                double time = ((timeGCEnd - timeGCStart) / 10.0 / 1000.0);
                long count = long.Parse(eventData.Payload[0].ToString());
                // The second payload field is the generation. It indexes the three-element arrays,
                // so only values 0 to 2 fit.
                long gen = long.Parse(eventData.Payload[1].ToString());

                if(GenFlag[gen] == 1)
                {
                    IntPtr ret = TtraceLogger.StringFormat("[gctracer] #{0} / {1} / Gen {2} / took {3}ms", count, appID, gen, time.ToString("F3"));
                    TtraceLogger.print_log_debug(ret);
                }


                STWTime[gen] += time;
                STWCount[gen]++;
            }
        }
    }

    public static class Preload
    {
        [DllImport("libdotnet_plugin.so")]
        internal static extern void enable_exception_monitor(int limitForSec, int count);
        /// <summary>
        /// Held in a static field so the listener stays reachable and keeps receiving events.
        /// </summary>
        private static GCEventListener gcTracer;

        public static void Init()
        {
            Console.WriteLine("Preload Init Start");
            try
            {
                Console.WriteLine("Preload Vconf");
                string vconfLang = PreloadVConf.GetString("db/menu_widget/language");
                Console.WriteLine("vconfLang : " + vconfLang);

                Console.WriteLine("preload Tizen TV NUI");
                string PreloadAssemblyPath = PreloadVConf.GetString("db/dotnet-tv/tizen_api_path");

                // Reads the assembly identity from the file, then loads it by full name rather
                // than by path.
                AssemblyName asmName = AssemblyName.GetAssemblyName(PreloadAssemblyPath + "/Tizen.TV.NUI.dll");
                Console.WriteLine(asmName.FullName.ToString());
                Assembly a = Assembly.Load(asmName.FullName);

                Console.WriteLine("preload GC");
                GC.Collect();

                // 100 MiB, that is 104,857,600 bytes. The large-object-heap share passed below is
                // 104,857,585 bytes.
                Int64 GCMaemorySize = 100 * 1024 * 1024;

                // Collecting first means the no-GC region starts from a freshly collected heap.
                // The boolean result is not checked.
                GC.TryStartNoGCRegion(GCMaemorySize, GCMaemorySize - 15);
            }
            catch (Exception e)
            {
                Console.WriteLine("Preload Error: " + e.ToString());
            }
            Console.WriteLine("Preload Init End");
        }

        /// <summary>
        /// Runs culture comparison, casing, regex matching and date formatting once so those code
        /// paths are loaded ahead of use. The results are discarded.
        /// </summary>
        static void InitICU()
        {
            try
            {
                Console.WriteLine("CheckAsciiCasing");
                CultureInfo.CurrentCulture.CompareInfo.Compare( "abcdefghijklmnopqrstuvwxyz", "ABCDEFGHIJKLMNOPQRSTUVWXYZ", CompareOptions.IgnoreCase);
                "abc".ToUpper();
                "abc".ToLower();

                Console.WriteLine("Preload Regex");
                Regex rx = new Regex(@"\d+");
                Match m = rx.Match("Dot 55 Perls");

                Console.WriteLine("Preload DateTime");
                string date = global::System.DateTime.Now.ToString("MM/dd/yyyy");
                Console.WriteLine("Current Time : " + date);
            }
            catch (Exception e)
            {
                Console.WriteLine("Preload Error: " + e.ToString());
            }
        }
        public static string GetVersion()
        {
            return "System-version1";
        }
        /// <summary>
        /// Loads the assembly by simple name and invokes its static `StartServer` method with one
        /// placeholder object. A null target is used because the method is static. Any failure,
        /// including a missing type or method, is caught and written to standard error.
        /// </summary>
        public static void StartServerForOT()
        {
            AssemblyName asmName = new AssemblyName("ObjectTracker");
            try
            {
                Assembly MyLibrary = Assembly.Load(asmName);
                Type type = MyLibrary.GetType("ObjectTracker.ObjectTracker");
                TypeInfo tinfo = type.GetTypeInfo();
                MethodInfo minfo = tinfo.GetDeclaredMethod("StartServer");
                object obj = new object();
                minfo.Invoke(null, new[] { obj });
            }
            catch (Exception e)
            {
                global::System.Console.Error.WriteLine("Fail to Start Server for OT\n" + e.ToString());
            }
        }

        /// <summary>
        /// Constructing the listener triggers `OnEventSourceCreated`, which enables the GC events.
        /// No separate enable call is needed.
        /// </summary>
        public static void ActivateGCTracer(string appID)
        {
            TtraceLogger.print_log_debug(TtraceLogger.StringFormat("[gctracer] Activate GC Tracer! - {0}", appID));
            try
            {
                gcTracer = new GCEventListener(appID);
            }
            catch (Exception e)
            {
                TtraceLogger.print_log_debug(TtraceLogger.StringFormat("[gctracer] Fail to activate gc tracer - {0}", e.ToString()));
            }
        }
    }
}
