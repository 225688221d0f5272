using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace ComponentHost
{
    /// <summary>
    /// A CoBA host program: its first screen creates the core's system and app layers (whose
    /// children are the system components: s/setting, s/source ...) and the components named in
    /// the argument items, each through ComponentManager from the installed component packages.
    /// </summary>
    class Program : BPIMain
    {
        static readonly string PackageName = "com.quavilor.tv.coba.componenthost";

        internal static readonly List<string> Items = new List<string>();

        static CoBAInitData initData = new CoBAInitData
        {
            packageName = PackageName,
            packageOwnerEmail = "package.owner@maintainer.example",
            presentationDllName = "ImplViewDB.dll",
            presentationPackageName = "com.quavilor.tv.coba.viewdb",
            resourcePackageName = PackageName,
            logTag = "COMPONENT_HOST",
            fileLogPath = "/tmp/componenthost.txt",
            bpiMain = new Program()
        };

        public string Title => "COMPONENT_HOST";

        public void OnCreate() => FSLogger.Info("OnCreate");
        public void OnAppControlReceived(AppControlEventArgs e) => FSLogger.Info("OnAppControlReceived: " + e.CallerAppId);
        public void OnPause() { }
        public void OnResume() { }
        public void OnShow() { }
        public void OnHide() { }
        public void OnLowMemory() { }
        public void OnLocaleChanged(string changedLocale) { }
        public void OnTerminate() => CoBA.Finish();

        static void Main(string[] args)
        {
            // The platform passes the launch's extra data as key, value, ...
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "items")
                {
                    Items.AddRange(args[i + 1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                }
                // Another package name for the host (its data folder and view DB), so that runs
                // side by side keep apart.
                if (args[i] == "package")
                {
                    initData.packageName = initData.resourcePackageName = args[i + 1];
                }
            }
            // The data folders an installed package has.
            Directory.CreateDirectory("/home/owner/apps_rw/" + initData.packageName + "/data");
            Directory.CreateDirectory("/home/owner/apps_rw/" + initData.packageName + "/shared/trusted");

            Singleton<ComponentManager>.GetInstance().AddComponent(HostFirstScreen.CLASS_ID, HostFirstScreen.Alloc);
            CoBA.Initialize(initData);
            CoBA.Start(args);
        }
    }

    /// <summary>s/firstscreen: the core's first screen items, then the given components.</summary>
    class HostFirstScreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";

        HostFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new Cache());
            Elements = new Element[] { new HostElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId) => new HostFirstScreen(parent, instanceId);

        class Cache : ComponentCache
        {
            public override bool GetItems(out string[] items)
            {
                var list = new List<string> { ComponentSystemLayerBase.CLASS_ID, ComponentAppLayerBase.CLASS_ID, "s/service" };
                list.AddRange(Program.Items);
                items = list.ToArray();
                FSLogger.Info("first screen items: " + string.Join(",", items));
                return true;
            }
        }

        class HostElement : Element
        {
            public HostElement(Entity parent) : base(parent, null) { }

            public override void Update()
            {
                UIJson = new JObject { { "title", "Component Host" }, { "type", "Config" }, { "hide_priority", "window" } }.ToString();
            }
        }
    }
}
