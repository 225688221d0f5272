/*
 * Runs a hidden component that, once started, asynchronously creates four layer components and
 * resolves an IPC stub from a dependency-injection kernel on a background thread. The Launch_
 * methods and GetUIJson then look up a child of one of those layers by ID. Launching calls the
 * child's OnSelected with its current element, and GetUIJson returns that element's UIJson text. A
 * layer field stays null until its creation completes, and the matching method throws until then,
 * so callers must wait after Run. Two static tables map functions to app-control identifiers and
 * key indexes to key names.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.Core;
using Ninject;
using CompMobileBFF.DI;
using Tizen.Tv.App.CoBA.Components.MobileBFF.IPC;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    internal class CompMobileBFF : Component
    {
        /// <summary>
        /// Passed to the base constructor as the class identifier for every instance.
        /// </summary>
        public static readonly string CLASS_ID = "d/mobilebff";
        /// <summary>
        /// Set by Alloc to the most recently allocated instance; each Alloc call replaces it.
        /// </summary>
        public static CompMobileBFF cm = null;
        /// <summary>
        /// Built in the constructor from IPCModule's bindings and used to resolve MobileBFFStub,
        /// both on the stub thread and in OnExit.
        /// </summary>
        private IKernel _kernel;

        /// <summary>
        /// The four layer fields are written from the event callbacks posted in Run and read by the
        /// Launch_ methods; each is null until its VirtualComponent.Create call completes.
        /// </summary>
        public Component launcherLayer;
        public Component sourceLayer;
        public Component sourceFeature;
        public Component multiScreenSaved;

        public CompMobileBFF(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("    !!Constructor - CompMobileBFF!!");
            _kernel = new StandardKernel(new IPCModule());
            base.Visible = false;
        }

        /// <summary>
        /// Factory that builds the component and also records it in the static cm field.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("    Alloc ");
            CompMobileBFF.cm = new CompMobileBFF(parent, instanceId);

            return CompMobileBFF.cm;
        }

        /// <summary>
        /// Entry point of the thread started by Run; its only work is resolving the stub through
        /// the kernel. Activation failures are caught and logged, because an unhandled exception on
        /// a thread ends the whole process.
        /// </summary>
        public void MobileBFFStubThread()
        {
            FSLogger.Debug("Run IPC - in MobileBFFStubThread");
            try
            {
                _kernel.Get<MobileBFFStub>();
            }
            catch (ActivationException e)
            {
                FSLogger.Error($"Exception: {e}", "MobileBFFStubThread");
            }
        }

        public override void Run(int syncCount = 0)
        {
            // The base run goes first, before the layer requests and the stub thread are started.
            base.Run(syncCount);

            FSLogger.Debug("  GetLayerComponents calling to ", "Run");
            // Each layer is requested in its own event posted through FSEventManager.Send, so Run
            // does not wait for any of them. This code does not fix the order in which the four
            // fields become non-null.
            FSEventManager.Send(async delegate (FSEventManager.Object obj)
            {
                FSLogger.Debug("  Get Launcher Layer Components   " , "Run");
                launcherLayer = await VirtualComponent.Create("d/launcher.layer");
            });

            FSEventManager.Send(async delegate (FSEventManager.Object obj)
            {
                FSLogger.Debug("  Get Source Layer Components  ", "Run");
                sourceLayer = await VirtualComponent.Create("s/source.layer");
            });

            FSEventManager.Send(async delegate (FSEventManager.Object obj)
            {
                FSLogger.Debug("  Get Source Layer Components  ", "Run");
                sourceFeature = await VirtualComponent.Create("s/source.featuredlayer");
            });

            FSEventManager.Send(async delegate (FSEventManager.Object obj)
            {
                FSLogger.Debug("  Get multiscreen Layer Components  ", "Run");
                multiScreenSaved = await VirtualComponent.Create("d/multiscreen.saved.layer@Saved");
            });
        
            try
            {
                FSLogger.Debug("Launch MobileBFFStubThread", "Run");
                // Resolving the stub on a separate thread keeps Run from blocking while the stub
                // is built.
                Thread stubThread = new Thread(MobileBFFStubThread);
                stubThread.Start();

                FSLogger.Debug("Run IPC Module", "Run");
            }
            catch (ActivationException e)
            {
                FSLogger.Error($"Exception: {e}", "Run");
            }
        }

        /// <summary>
        /// Creates the four layers one after another, each await finishing before the next Create
        /// starts. Because the method is async void, a caller cannot await it or observe its
        /// exceptions.
        /// </summary>
        private async void GetLayerComponents()
        {
            FSLogger.Debug("  GetLayerComponents ", "GetLayerComponents");
            launcherLayer = await VirtualComponent.Create("d/launcher.layer");
            sourceLayer = await VirtualComponent.Create("s/source.layer");
            sourceFeature = await VirtualComponent.Create("s/source.layer");
            multiScreenSaved = await VirtualComponent.Create("d/multiscreen.saved.layer@Saved");
        }

        public override void OnExit()
        {
            base.OnExit();
            // Resolves the stub from the kernel after the base exit and disposes it; the
            // null-conditional skips Dispose when Get returns null.
            _kernel.Get<MobileBFFStub>()?.Dispose();
        }

        /// <summary>
        /// Only writes a log line; it has no other effect.
        /// </summary>
        private void Launch()
        {
            FSLogger.Debug("Launch CompMobileBFF" , "Launch");
        }

        /// <summary>
        /// Has three outcomes: it throws when the launcher layer has not been created yet, returns
        /// false when the child list is null or no child has this ID, and otherwise selects the
        /// child and returns true.
        /// </summary>
        public bool Launch_Launcher(string id)
        {
            if(launcherLayer == null)
            {
                throw new Exception("Not Ready");
            }

            Component LaunchComp;
            if(launcherLayer.ChildAll() == null)
            {
                FSLogger.Debug("launcherLayer.ChildAll() is null", "Launch_Launcher");
                return false;
            }

            // List.Find returns the first child whose ID equals id by exact, case-sensitive string
            // comparison. If several children share an ID, only the first is launched.
            LaunchComp = launcherLayer.ChildAll().Find(item => item.ID == id);

            if (LaunchComp == null)
            {
                FSLogger.Debug("Comp null", "Launch_Launcher");
                return false;
            }
            
            // Selects the child with its own current element; the caller does not choose the
            // element.
            LaunchComp.OnSelected(LaunchComp.CurrentElement);
            return true;
        }

        /// <summary>
        /// Same lookup as Launch_Launcher, applied to the saved multiscreen layer: it throws when
        /// the layer is null, returns false when the child list is null or the ID is missing, and
        /// returns true after selecting the child.
        /// </summary>
        public bool Launch_multiscreen(string id)
        {
            if (multiScreenSaved == null)
            {
                throw new Exception("MultiScreen Layer Not Ready");
            }

            Component LaunchComp;

            if (multiScreenSaved.ChildAll() == null)
            {
                FSLogger.Debug(" multiScreenSaved.ChildAll() is null", "Launch_multiscreen");
                return false;
            }

            LaunchComp = multiScreenSaved.ChildAll().Find(item => item.ID == id);

            if (LaunchComp == null)
            {
                FSLogger.Debug("Comp null", "Launch_multiscreen");
                return false;
            }

            LaunchComp.OnSelected(LaunchComp.CurrentElement);
            return true;
        }

        /// <summary>
        /// Same three outcomes as Launch_Launcher, applied to the source layer.
        /// </summary>
        public bool Launch_Source(string id)
        {
            if(sourceLayer == null)
            {
                throw new Exception("Source Layer Not Ready");
            }

            Component LaunchComp;

            if (sourceLayer.ChildAll() == null)
            {
                FSLogger.Debug("sourceLayer.ChildAll() is null", "Launch_Source");
                return false;
            }

            LaunchComp = sourceLayer.ChildAll().Find(item => item.ID == id);

            if(LaunchComp == null)
            {
                FSLogger.Debug("Comp null", "Launch_Source");
                return false;
            }

            LaunchComp.OnSelected(LaunchComp.CurrentElement);
            return true;
        }

        /// <summary>
        /// Same three outcomes as Launch_Launcher, applied to the featured source layer held in
        /// sourceFeature.
        /// </summary>
        public bool Launch_SourceFeature(string id)
        {
            if (sourceFeature == null)
            {
                throw new Exception("Source Layer Not Ready");
            }

            Component LaunchComp;

            if (sourceFeature.ChildAll() == null)
            {
                FSLogger.Debug("sourceLayer.ChildAll() is null", "Launch_SourceFeature");
                return false;
            }

            LaunchComp = sourceFeature.ChildAll().Find(item => item.ID == id);

            if (LaunchComp == null)
            {
                FSLogger.Debug("Comp null", "Launch_SourceFeature");
                return false;
            }

            LaunchComp.OnSelected(LaunchComp.CurrentElement);
            return true;
        }
        /// <summary>
        /// Throws only when the launcher layer is null. It returns an empty string for a null child
        /// list, an unknown ID, a null current element or a null UIJson, so an empty result does
        /// not tell these cases apart.
        /// </summary>
        public string GetUIJson(string id)
        {
            FSLogger.Debug("GetUIJson " + id, "GetUIJson");
            if (launcherLayer == null)
            {
                throw new Exception("Not Ready");
            }

            Component LaunchComp;
            if (launcherLayer.ChildAll() == null)
            {
                FSLogger.Debug("launcherLayer.ChildAll() is null", "GetUIJson");
                return "";
            }

            FSLogger.Debug("GetUIJson2 " + id, "GetUIJson");
            LaunchComp = launcherLayer.ChildAll().Find(item => item.ID == id);
           
            if (LaunchComp == null)
            {
                FSLogger.Debug("Comp null", "GetUIJson");
                return "";
            }
            // Both null-conditional and null-coalescing are needed, because either the element or
            // its UIJson may be null.
            return LaunchComp.CurrentElement?.UIJson ?? "";
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread when the instance is collected, so the
        /// timing of these Destroy calls is not controlled by this class.
        /// </summary>
        ~CompMobileBFF()
        {
            VirtualComponent.Destroy(launcherLayer);
            VirtualComponent.Destroy(sourceLayer);
        }
    }

    /// <summary>
    /// Maps each ParamFunction to the app-control operation or application ID it launches.
    /// </summary>
    public static class AppName
    {
        public const string EPG = "http://quavilor.com/tv/appcontrol/operation/epg";
        public const string CHANNEL_LIST = "http://quavilor.com/tv/appcontrol/operation/channel-list";
        public const string ANTENNA_TYPE = "com.quavilor.tv.antenna-selection";

        /// <summary>
        /// SchedManager and Recording map to the same ID, so a reverse lookup by value is not
        /// unique. The field is a public static mutable dictionary, so any code can change its
        /// entries.
        /// </summary>
        public static Dictionary<ParamFunction, string> FunctionList = new Dictionary<ParamFunction, string>()
        {
            { ParamFunction.EPG, EPG },
            { ParamFunction.ChannelList,  CHANNEL_LIST},
            { ParamFunction.SchedManager, "org.tizen.schedule-manager" },
            { ParamFunction.Recording, "org.tizen.schedule-manager" },
            { ParamFunction.AntennaType, ANTENNA_TYPE }
        };
    }

    public static class LiveTVFunctions
    {
        /// <summary>
        /// Maps key indexes to upper-case key names. Dictionary keys must be unique, so a repeated
        /// key in this initializer would make the type initializer throw on first use of the class.
        /// </summary>
        public static Dictionary<Tizen.TV.System.Mbr.MbrKeyIndex, string> MbrFunctionKeyList = new Dictionary<Tizen.TV.System.Mbr.MbrKeyIndex, string>()
        {
            {Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_SMART_HUB, "HOME"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_EPG, "EPG"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_RECORDING_MENU, "RECORDING"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_POWER, "POWER"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_STOP, "STOP"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_RECORD, "RECORD"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_INFO, "INFO"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_PREVIOUS_CHANNEL, "PREVIOUSCHANNEL"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_TELETEXT, "TELETEXT"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_OPTION, "OPTION"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_BD_PLAY, "BDPLAY"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_BD_DISC_MENU, "DISCMENU"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_BD_TITLE_MENU, "TITLEMENU"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_BD_TOOLS, "BDTOOLS"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_BD_SETTINGS, "BDSETTINGS"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_SOURCE, "SELECTDEVICE"},
            { Tizen.TV.System.Mbr.MbrKeyIndex.Mbr_KEY_BD_OPEN_CLOSE, "OPENCLOSETRAY"}
        };
    }
}
