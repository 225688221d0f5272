using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace QuickSettingsHostExample
{
    /// <summary>
    /// The first screen of the host: the settings root (as the virtual remote's first screen lists
    /// it) and the hotel's mobile connection tile (as the hotel first screen adds it; a TV whose
    /// component packages do not register it gets no tile).
    /// </summary>
    public class FirstScreenCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { "s/setting", "d/mobileconnection" };
            return true;
        }
    }

    public class FirstScreenElement : Element
    {
        public FirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = new JObject
            {
                { "title", "Quick Settings" },
                { "type", "Config" },
                { "hide_priority", "window" },
            }.ToString();
        }
    }

    public class FirstScreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";

        public FirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new FirstScreenCache());
            Elements = new Element[] { new FirstScreenElement(this) };
            CurrentElement = Elements[0];
        }

        public static new Component Alloc(Component parent, string instanceId)
        {
            return new FirstScreen(parent, instanceId);
        }
    }

    /// <summary>
    /// A CoBA program as the settings' hosts start one: its first screen registered, then CoBA
    /// initialized with the view-DB presentation plug-in (which loads the installed component
    /// packages) and started.
    /// </summary>
    public class Program : BPIMain
    {
        static readonly CoBAInitData initData = new CoBAInitData
        {
            packageName = "com.quavilor.tv.quicksettings",
            presentationDllName = "ImplViewDB.dll",
            presentationPackageName = "com.quavilor.tv.coba.viewdb",
            resourcePackageName = "com.quavilor.tv.quicksettings",
            logTag = "QUICK_SETTINGS",
            bpiMain = new Program(),
        };

        public string Title => "QUICK_SETTINGS";

        public void OnCreate() => FSLogger.InfoC("OnCreate");

        public void OnTerminate() => FSLogger.InfoC("OnTerminate");

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void OnShow()
        {
        }

        public void OnHide()
        {
        }

        public void OnLowMemory()
        {
        }

        public void OnLocaleChanged(string locale)
        {
        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
        }

        public static void Main(string[] args)
        {
            Singleton<ComponentManager>.GetInstance().AddComponent(FirstScreen.CLASS_ID, FirstScreen.Alloc, 2);
            CoBA.Initialize(initData);
            CoBA.Start(args);
        }
    }
}
