/*
 * Starts a widget host process. Main queries installed applications whose widget alias-id metadata
 * names this container, loads each one's executable from its shared-resource lib directory in its
 * own load context, and takes the first Widget subclass found there. The resulting map from type
 * to application id goes to the FluxWidgetApplication base, which builds widgets from it; an empty
 * map makes the process exit without running. CustomLoaders must exist before GetWidgetTypes runs,
 * because LoadWidget appends to it, and it keeps each loader referenced for the process lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace WidgetContainer
{
    internal class Program : FluxWidgetApplication
    {
        private const string AppID = "com.quavilor.tv.widget.container";
        private const string WidgetMetadata = "http://tizen.org/metadata/widget/aliasid";

        private static List<WidgetAssemblyLoader> CustomLoaders;

        private Program(Dictionary<Type, string> widgetTypes) : base(widgetTypes)
        {
        }

        protected override void OnCreate()
        {
            Logger.Debug("OnCreate");
            base.OnCreate();
            // The component runtime is initialized after the base setup and cleaned up before the
            // base teardown.
            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
        }

        protected override void OnTerminate()
        {
            Logger.Debug("OnTerminate");
            Tizen.TV.FLUX.Component.ComponentEntry.CleanUp();
            base.OnTerminate();
        }

        private static Type LoadWidget(string assemblyDirectory, string executableName)
        {
            Type type = null;

            Logger.Debug("Load");
            try {
                var loader = new WidgetAssemblyLoader();

                // allow the new assembly to load types from directories it
                // is linked against.
                loader.AddSearchableDirectory(assemblyDirectory);
                // Added before the load attempt, so a loader is kept even when its assembly then
                // fails to load.
                CustomLoaders.Add(loader);

                // The caller passes a directory ending in a slash, so plain concatenation yields
                // the full path.
                var assembly = loader.LoadFromAssemblyPath(assemblyDirectory + executableName);
                if (assembly == null) {
                    Logger.Error("Could not load assembly: " + assemblyDirectory + executableName);
                    return null;
                }

                // The first Widget subclass in enumeration order wins and the rest are ignored;
                // GetTypes throws if dependent types cannot be resolved, which lands in the catch
                // below.
                foreach (var t in assembly.GetTypes()) {
                    Logger.Debug(t.Name);
                    if (t.IsSubclassOf(typeof(Widget))) {
                        type = t;
                        break;
                    }
                }
            } catch (Exception e) {
                // Errors are logged rather than rethrown, so one broken application yields null
                // here and the scan of the others continues.
                Logger.Error("error: " + e.Message);
            }

            return type;
        }

        /// <summary>
        /// Retrieves all installed Widget-capable applications and returns
        /// their widget classes.
        /// </summary>
        private static Dictionary<Type, string> GetWidgetTypes()
        {
            var dict = new Dictionary<Type, string>();

            var filter = new ApplicationInfoMetadataFilter();
            // Matches applications whose widget alias-id metadata value equals this container's
            // AppID.
            filter.Filter.Add(WidgetMetadata, AppID);

            IEnumerable<ApplicationInfo> apps;
            try {
                // Task.Run with .Result blocks Main until the async query finishes; a failure
                // arrives as an AggregateException and leaves the map empty.
                apps = Task.Run(() =>
                    ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
            } catch (Exception e) {
                Logger.Error(e.Message);
                return dict;
            }

            foreach (var info in apps) {
                // For example, SharedResourcePath "/opt/app/shared" and ExecutablePath
                // "/opt/app/bin/Foo.dll" give root "/opt/app/shared/lib/" and exec "Foo.dll".
                var root = info.SharedResourcePath + "/lib/";
                var exec = info.ExecutablePath.Split('/').Last();

                Logger.Info("pkgid: " + info.PackageId);
                Logger.Info("appid: " + info.ApplicationId);
                Logger.Info("exec path: " + root + exec);

                var type = LoadWidget(root, exec);
                if (type != null) {
                    dict.Add(type, info.ApplicationId);
                } else {
                    Logger.Warn("Could not find a widget class");
                }
            }

            return dict;
        }

        private static void Main(string[] args)
        {
            CustomLoaders = new List<WidgetAssemblyLoader>();

            var dict = GetWidgetTypes();

            if (dict.Count() == 0) {
                Logger.Error("Could not find any widget types: launch failed");
                return;
            }

            // Providing a Dictionary<Type, string> of widget class types and
            // their associated applications causes FluxWidgetApplication to
            // construct widgets using this type.
            var app = new Program(dict);
            app.Run(args);
            // Run blocks for the application's lifetime; Dispose runs once it returns.
            app.Dispose();
        }
    }
}
