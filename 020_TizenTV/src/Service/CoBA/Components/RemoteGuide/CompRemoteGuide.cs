/*
 * Defines the remote key guide component. On construction it reads a device feature flag and
 * either creates one element or stays empty and hidden. Selecting it sends a KPI event and
 * launches the remote guide app with data naming this package as the caller. Overrides answer the
 * framework's questions about focus retention and supply accelerator and content labels.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.CoBA.Components.RGuide;

using System;
using Tizen.TV.System.Config;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Components.RemoteGuide
{
    public class CompRemoteGuide : Component
    {
        public static readonly string CLASS_ID = "s/source.layer.remotekeyguide";

        public CompRemoteGuide(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The flag is read once per instance, so the component's shape is fixed at
            // construction.
            bool isRemoteGuideSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/broadcasting.remote_guide.support");
            Logger.Error("isRemoteGuideSupport" + isRemoteGuideSupport.ToString());
            if (isRemoteGuideSupport)
            {
                // The element receives this component's ID as its child ID, which it uses only in
                // log output.
                Elements = new Element[] { new CompRemoteGuideElement(this, ID) };
                CurrentElement = Elements[0];
            }
            else
            {
                // With the feature off, Elements is an empty array rather than null, no element is
                // current, and the component is hidden.
                Elements = new Element[0];
                CurrentElement = null;
                Visible = false;
            }

            Logger.Debug(Parent?.InstanceID ?? string.Empty);
            Logger.Debug("Visible : " + Visible);
        }

        /// <summary>
        /// This is the creation delegate that Factory.GetComponents wraps in a DelegateFork; it
        /// takes the parent and the instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompRemoteGuide(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            Logger.Error(ID);

            // Base handling runs first, then the KPI event, then the app launch.
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            Dictionary<string, string> appdata = new Dictionary<string, string>();
            // The same package name is sent under two keys: once as the calling app and once as
            // the relocate-below entry.
            appdata.Add("called_app", DB.PACKAGE_NAME);
            appdata.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp(Globals.APP_PACKAGE_ID, appdata, false);
        }

        public override void OnExit()
        {
            Logger.Error("");

            base.OnExit();
        }

        public virtual bool IsOriginalComponent()
        {
            // This returns true only when the parent's class ID is exactly the source layer. With
            // a null parent, the null-conditional yields null, which compares unequal, so the
            // result is false.
            return (this.Parent)?.ClassID == "s/source.layer";
        }

        public override bool WantToMaintainLastFocus()
        {
            FSLogger.Info("WantToMaintainLastFocus: " + Vdb.GetInstance().Data(Vdb.StringKey.APP_LAUNCHER_ID));
            // Example: if the last launched app is any other package, last focus is not kept.
            if (Vdb.GetInstance().Data(Vdb.StringKey.APP_LAUNCHER_ID) != Globals.APP_PACKAGE_ID)
            {
                return false;
            }
            String appInfo = Vdb.GetInstance().Data(Vdb.StringKey.APP_CONTROL_DATA);
            FSLogger.Info("AppControlData: " + appInfo);
            // Missing, empty and "{}" control data all count as empty. For example, "{}" from the
            // remote guide gives true, and any other JSON gives false.
            if (appInfo == null || appInfo == "" || appInfo == "{}")
            {
                return true;
            }

            return false;
        }

        public override string AcceleratorInfo()
        {
            // The same localized text key serves as the element's title.
            return ResourceHelperRG.RGuideText("TV_SID_REMOTEKEY_CASEP_REMOTE_KEY_GUIDE");
        }

        public override string AcceleratorType()
        {
            return "source";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Source";
        }

        public override string ContentInfo()
        {
            return "SOURCE";
        }

        public override string ContentType()
        {
            return "source";
        }
    }
}
