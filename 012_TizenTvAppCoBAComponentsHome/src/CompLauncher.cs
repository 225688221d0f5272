using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The launcher row of the media tab (d/launcher.layer): its tiles are the media launcher
    /// list that the media home keeps (LauncherListManager, type Media). The media tab listens to
    /// the list's changes once this row is created and reloads it.
    /// </summary>
    public class CompLauncher : Component
    {
        public const string CLASS_ID = Tizen.TV.Service.CoBA.Core.ClassID.LAUNCHER_LAYER;

        public CompLauncher(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLauncherCache());
            Elements = new Element[] { new CompLauncherElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLauncher(parent, instanceId);
        }

        class CompLauncherCache : ComponentCache
        {
            public override bool GetItems(out string[] items)
            {
                try
                {
                    items = Singleton<LauncherListManager>.GetInstance().GetCurrentList(LauncherType.Media).ToArray();
                }
                catch (NotSupportedException e)
                {
                    // No media launcher manager in this program: an empty row.
                    FSLogger.ErrorC("%s1", e.Message);
                    items = new string[0];
                }
                return true;
            }
        }

        class CompLauncherElement : Element
        {
            public CompLauncherElement(Entity parent) : base(parent)
            {
            }

            public override void Update()
            {
                UIJson = new JObject
                {
                    { "title", ResourceTab.Text(ResourceTab.TextType.MEDIA) },
                    { "type", "Launcher" },
                }.ToString();
            }
        }
    }
}
