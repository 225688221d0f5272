/*
 * Runs this assembly's NUnit tests inside a Tizen service application. OnCreate hands the assembly
 * to NUnitLite's AutoRun, collects the text output in a StringBuilder, logs it, and then ends the
 * process.
 */
using System;
using System.Reflection;
using Tizen.Applications;
using Tizen;

using System.Threading;
using NUnit.Common;
using NUnitLite;
using System.Text;

namespace CBCommon.Tests
{
    class App : ServiceApplication
    {
        protected override void OnCreate()
        {
            Log.Error ("UT", "OnCreate");
            base.OnCreate();
            StringBuilder sb = new StringBuilder();
            string assemblyName = typeof(App).GetTypeInfo().Assembly.ManifestModule.ToString();
            Log.Error("UT", assemblyName);
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            using (var text = new ExtendedTextWrapper(new System.IO.StringWriter(sb)))
            {
                // The XML result path comes from the module name, so a module named X.dll writes
                // /tmp/X.xml.
                new AutoRun(typeof(App).GetTypeInfo().Assembly).Execute(new string[] { "--result=/tmp/" + System.IO.Path.GetFileNameWithoutExtension(assemblyName) + ".xml" }, text, Console.In);
            }
            Log.Error("UT", sb.ToString());
            // The process exits here, so Main never reaches Dispose after Run.
            Environment.Exit(0);
        }

        static void Main(string[] args)
        {
            App app = new App();
            app.Run(args);
            app.Dispose();
        }
    }
}
