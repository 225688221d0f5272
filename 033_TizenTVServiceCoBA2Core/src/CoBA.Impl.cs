/*
 * Starts background warm-up work for the CoBA2 core and logs component versions. Initialize queues
 * m_LTMain on the lazy thread. m_LTMain then hands three independent jobs to the parallel thread
 * pool: fetching the WebAppCommon and Disclaimer singletons, running JSON and string routines, and
 * reading config values through UpdateVconfCache. PrintVersion runs on its own task, so the
 * assembly scan does not hold up the caller.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA2.Core
{
    public sealed partial class CoBA
    {
        class Obj
        {
            int value;
        }
        /// <summary>
        /// Only queues work and returns at once, so the three tasks may run in any order relative
        /// to each other and to the log calls at the end.
        /// </summary>
        private static void m_LTMain(object obj)
        {
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                FSLogger.DebugC("door21c");
                var mWebAppCommon = Singleton<WebAppCommon>.GetInstance();
                var disclaimer = Singleton<Disclaimer>.GetInstance();
                FSLogger.DebugC("door21c");

                return null;
            }));

            FSParallelThread.Task(new WorkerTask((o) =>
            {
                // Any exception from this parse is swallowed, so the JObject steps below still run
                // in this worker.
                try
                {
                    var x = JsonConvert.DeserializeObject<Obj>("{123}");
                }
                catch (Exception)
                {
                }

                JObject a = new JObject();
                a.Add("mode", "ENTERTAINMENT");
                var s = a.ToString();
                FSLogger.DebugC("door21c - %s1", s);
                var ss = s.ToUpperInvariant();
                FSLogger.DebugC("door21c");
                string.Compare("asdf", "F", true);
                FSLogger.DebugC("door21c");

                return null;
            }));

            FSParallelThread.Task(new WorkerTask((o) =>
            {
                UpdateVconfCache();

                var st = new StackTrace();
                return null;
            }));

            FSLogger.DebugC("door21c");
            FSLogger.DebugC("door21c");
            FSLogger.DebugC("door21c");
        }

        /// <summary>
        /// Reads the sound mode, the user agent and both cookie strings through FSConfigAdapter,
        /// keeping the out values only in locals.
        /// </summary>
        private static void UpdateVconfCache()
        {
            FSLogger.DebugC("Update Vconf Start");

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SoundMode, out int sm);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HttpUserAgent, out string ua);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HttpCookie, out string cookie);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HttpCookieFriends, out string cf);
            FSLogger.DebugC("Update Vconf End");
        }

        static void PrintVersion()
        {
            // Runs off the calling thread, and any exception inside is caught and logged here
            // rather than reaching Initialize.
            Task.Run(() =>
            {
                try
                {
                    string msg = "==== CoBA Version Info";
                    var appDomain = AppDomain.CurrentDomain;
                    var assemblies = appDomain.GetAssemblies();
                    String aNullString = null;

                    foreach (var a in assemblies)
                    {
                        // The prefix also matches CoBA2 assemblies such as
                        // "Tizen.TV.Service.CoBA2.Core", so both generations appear in one logged
                        // line like "==== CoBA Version Info,
                        // Tizen.TV.Service.CoBA2.Core:<version>".
                        if (a.GetName().Name.StartsWith("Tizen.TV.Service.CoBA"))
                        {
                            aNullString = a.Location;
                            var vinfo = FileVersionInfo.GetVersionInfo(aNullString);
                            msg += ", " + a.GetName().Name + ":" + vinfo.ProductVersion;
                        }
                    }

                    FSLogger.ErrorC(msg);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Message : %s1", e.Message);
                }
            });
        }
    }
}
