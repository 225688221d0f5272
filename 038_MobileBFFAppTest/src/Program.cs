/*
 * Starts a Tizen service application that runs this assembly's NUnitLite tests in the background.
 * Main sets up event, logging, database, debug and eight-worker thread services before the app
 * loop starts; OnCreate launches the tests, and OnTerminate shuts down the thread and debug
 * services.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using NUnit.Common;
using NUnitLite;
using Tizen.TV.Service.CoBA.Common;

namespace MobileBFF.App.Test
{
    public class App : ServiceApplication
    {
        private const string Tag = "MobileBFF.Test";

        public App()
        {
        }

        static void Main(string[] args)
        {
            // Any initialization failure is only logged, so the app still runs with some services
            // possibly uninitialized.
            try
            {
                FSEventManager.Initialize();

                FSLogger.Initialize("mobilebff.App.Test", "mobilebff", "/run/user/5001/mobilebff.txt");

                DB.Initialize("mobilebff.App.Test");
                FSDebug.Initialize();

                FSParallelThread.Initialize(8);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            new App().Run(args);
        }

        protected override void OnTerminate()
        {
            FSParallelThread.Finish();
            FSDebug.Finish();

            base.OnTerminate();
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            Task.Run(() =>
            {
                // Tests start five seconds after creation on a thread-pool task, so OnCreate
                // returns without waiting.
                Thread.Sleep(5000);

                var sb = new System.Text.StringBuilder();

                // The module name minus its extension names the result file, e.g. Foo.dll gives
                // /tmp/Foo.xml.
                string filename = typeof(App).GetTypeInfo().Assembly.ManifestModule.ToString();

                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Threading.SynchronizationContext());

                using (var writer = new ExtendedTextWrapper(new StringWriter(sb)))
                {
                    new AutoRun(typeof(App).GetTypeInfo().Assembly).Execute(new[] { $"--result=/tmp/{Path.GetFileNameWithoutExtension(filename)}.xml" }, writer, Console.In);
                }
                // The captured text output is logged as one entry after the whole run ends.
                Tizen.Log.Info(Tag, sb.ToString());
            });
        }

        public static void Info(string message)
        {
            Tizen.Log.Info(Tag, message);
        }

        /// <summary>
        /// Debug messages also go out at Info level under the same tag.
        /// </summary>
        public static void Debug(string message)
        {
            Tizen.Log.Info(Tag, message);
        }
    }
}
