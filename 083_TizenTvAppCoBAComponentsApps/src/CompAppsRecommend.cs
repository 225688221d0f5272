/*
 * Defines a recommended-app tile whose instance id serves as the app's store id. The constructor
 * creates one CompAppsRecommendElement as both the only element and the current one. That element
 * registers itself with the WebAppCommon and AppsRecommendManager singletons, and OnExit removes
 * those registrations. Selecting the tile launches the download-apps flow for the id. The
 * accelerator methods report the title and store id looked up from AppsRecommendManager.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class CompAppsRecommend : Component
    {
        public static readonly string CLASS_ID = "s/apps.layer.recommend";

        public CompAppsRecommend(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompAppsRecommend Start");

            // OnExit casts Elements[0] to CompAppsRecommendElement, so this single-element array
            // must keep that element first.
            this.Elements = new Element[]{ new CompAppsRecommendElement(this, instanceId, this.ID) };
            this.CurrentElement = this.Elements[0];
        }

        ~CompAppsRecommend()
        {
        }

        /// <summary>
        /// The element's listeners are removed as the tile leaves its list: while the singletons
        /// hold the element, its finalizer cannot run to remove them.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(InstanceID, (CompAppsRecommendElement)Elements[0]);
            Singleton<AppsRecommendManager>.GetInstance().UnRegisterAppUpdateListener(InstanceID, (CompAppsRecommendElement)Elements[0]);
        }

        public static Component Alloc(Component parent, string instanceId) {
            return new CompAppsRecommend(parent, instanceId);
        }

        public override bool WantToFocus(ref int priority)
        {
            // While that package is in the foreground the tile asks for focus with priority 100;
            // otherwise the base class decides.
            if (CommonApp.IsForeground("com.quavilor.tv.store") == true) {
                FSLogger.DebugC("WantToFocus !!");
                priority = 100;
                return true;
            }

            return base.WantToFocus(ref priority);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompAppsRecommend OnSelected");
            base.OnSelected(element);

            // Launch failures are logged and swallowed, so no exception leaves this handler.
            try
            {
                FSLogger.DebugC("InstanceID:%s1", InstanceID);
                if (string.IsNullOrEmpty(InstanceID) == false)
                {
                    AppLauncher.LaunchDownloadApps(InstanceID);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public override string AcceleratorInfo()
        {
            AppsData data = Singleton<AppsRecommendManager>.GetInstance().AppsDataById(InstanceID);
            // With no data for this id the accelerator info is an empty string; otherwise it is
            // the title and store id joined by a comma, e.g. title "News" and store id "1234" give
            // "News,1234".
            if (data == null) {
                return "";
            }

            string title = data.title;
            string storeId = data.storeId;

            FSLogger.DebugC("title:%s1, storeID:%s2, InstanceID:%s3", title, storeId, InstanceID);

            return (title + "," + storeId);
        }

        public override string AcceleratorType()
        {
            return "apps";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Recommended Apps";
        }

        public override string ContentType()
        {
            return "apps";
        }
        
        public override string ContentInfo()
        {
            return "com.quavilor.tv.store";
        }

        public bool IsOriginalComponent()
        {
            // True only when the direct parent is a CompAppsRecommendLayer; the element checks
            // this to decide whether to build its menu.
            return this.Parent as CompAppsRecommendLayer != null;
        }
    }
}
