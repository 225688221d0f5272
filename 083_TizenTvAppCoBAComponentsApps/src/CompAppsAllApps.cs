/*
 * Defines the component registered as "s/apps.layer.allapps", which shows one all-apps element
 * and, when selected, launches the APP_STORE application or shows a not-available message. Its
 * focus ranking and selection behave as in CompApps, except that the launch options omit
 * __K_EX_FORCE_BOOST and no config flag or event registration is involved.
 * CompAppsAllAppsLayerList names an instance of this class as the layer's only child.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Apps;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.PicModeManager;
using Tizen.TV.Service.CoBA.Core.CapabilityManager;
using AppCommon.AppControl;
using static Tizen.TV.Service.CoBA.Core.Vdb;
using Tizen.TV.Application;


namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class CompAppsAllApps : Component
    {
        public static readonly string CLASS_ID = "s/apps.layer.allapps";

        public CompAppsAllApps(Component parent, string instanceId) 
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompAppsAllApps Alloc Start");

            Elements = new Element[] { new AllAppsElement(this) };
            // CurrentElement starts at the sole AllAppsElement, so selection always refers to it.
            CurrentElement = Elements[0];
            FSLogger.DebugC("CompAppsAllApps Alloc End");
        }

        /// <summary>
        /// Allocator with the same shape as CompApps.Alloc, hiding the base method.
        /// </summary>
        public static new Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsAllApps(parent, instanceId);
        }

        public static readonly string APP_STORE = "com.quavilor.tv.store";

        /// <summary>
        /// Returns true with priority 100 when APP_STORE is in the foreground, true with 4 when the
        /// current source service is Home, and otherwise whatever the base decides; the boot config
        /// string is fetched only for logging.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            SourceServiceType currentSourceServiceType = SourceManager.GetInstance().CurrentSourceServiceType();
            string LastServiceAppBooting;
            (FSConfigAdapter.GetInstance()).GetConfigStr(FSConfigAdapter.StrKey.LastServiceAppBooting, out LastServiceAppBooting);
            FSLogger.DebugC("CompWebApp LastServiceAppBooting: %s1 , serviceType:%s2", LastServiceAppBooting, FSLogger.GetEnumName(currentSourceServiceType));
            if (CommonApp.IsForeground(APP_STORE))
            {
                priority = 100;
                FSLogger.DebugC("CompApps :%s1 priority:%d1", priority, LastServiceAppBooting);
                return true;
            }
            else if (currentSourceServiceType == SourceServiceType.Home)
            {
                priority = 4;
                FSLogger.DebugC("CompApps :%s1 priority:%d1", priority, LastServiceAppBooting);
                return true;
            }

            return base.WantToFocus(ref priority);
        }
        
        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("OnSelected in.");
            base.OnSelected(element);

            // The check and the launch use a literal id equal to APP_STORE.
            if(AppManagerExtension.IsApplicationInstalled("com.quavilor.tv.store"))
            {
                // Same options as CompApps except there is no __K_EX_FORCE_BOOST entry;
                // __K_RELOCATE_BELOW carries DB.PACKAGE_NAME.
                Dictionary<string, string> dicLaunchOption = new Dictionary<string, string>()
                {
                    {"Title", ResourceApps.GetAppsTitle()},
                    {"BookmarkLaunch", "true"},
                    {"SignalUseType", "No"},
                    {"__K_RELOCATE_BELOW", DB.PACKAGE_NAME},
                    {"__K_SPLASH_SCREEN", "LA_UI_DEFAULT"}
                };

                AppLauncher.LaunchApp("com.quavilor.tv.store", dicLaunchOption, false);
            }
            else
            {
                // When the store is missing, the message box replaces the launch.
                ShowMsgSourceServiceNotReady();
            }

        }
        
        private static void ShowMsgSourceServiceNotReady()
        {
            List<MessageBox.Button> LButton = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceApps.Text(ResourceApps.TextType.LaunchNotAvailableBtn), null),
            };

            string strTitle = ResourceApps.Text(ResourceApps.TextType.LaunchNotAvailableTitle);
            string strDesc = ResourceApps.Text(ResourceApps.TextType.LaunchNotAvailableDesc);

            MessageBox objMsg = new MessageBox(strTitle, strDesc, LButton, 0);
            objMsg.Show();

        }

        public override string ContentType()
        {
            return "apps";
        }

        public override string ContentInfo()
        {
            // Returns the same id as APP_STORE, written as a literal.
            return "com.quavilor.tv.store";
        }

        
    }
}
