/*
 * Builds the preview UI data for one recommended-app tile and keeps it current. On construction it
 * may add an add-to-home menu item, then registers with two singletons so that lock changes and
 * app updates trigger the parent's UpdateAll. Update rebuilds UIJson from AppsRecommendManager
 * data and hides the parent tile when the needed icon files are missing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    class CompAppsRecommendElement : Element, IChangedWebAppListener, IAppUpdate {
        CompAppsRecommend parent = null;
        /// <summary>
        /// Holds the last title read by a successful AcceleratorUIData; it stays empty until then.
        /// </summary>
        String title = "";

        public CompAppsRecommendElement(Entity entity, string instanceId, string childID) : base(entity) {
            FSLogger.DebugC("instanceId:%s1 childID:%s2", instanceId, childID);

            // The element reads its parent's InstanceID and sets its Visible, so any other entity
            // type is rejected with an exception.
            parent = entity as CompAppsRecommend;
            if (parent == null) {
                throw new Exception("CompAppsRecommend should not be null.");
            }

            // Only tiles placed directly in a CompAppsRecommendLayer get the menu; elsewhere Menu
            // is left unchanged.
            if (parent.IsOriginalComponent()) {
                FSLogger.DebugC("CompAppsRecmommendElement check menu");
                this.Menu = new List<MenuItem>();
                AddToHomeMenuItem menuItem = new AddToHomeMenuItem(childID);
                Menu.Add(menuItem);

                if (FSSystemProperty.IsTheWall) {
                    // the wall does not show menu
                    foreach(MenuItem item in Menu) {
                        item.Visible = false;
                    }
                }
            }

            // Both listeners are keyed by the same instance id and are removed again when the
            // tile exits (CompAppsRecommend.OnExit).
            Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(parent.InstanceID, this);
            Singleton<AppsRecommendManager>.GetInstance().RegisterAppUpdateListner(parent.InstanceID, this);
        }

        ~CompAppsRecommendElement() {
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(parent.InstanceID, this);
            Singleton<AppsRecommendManager>.GetInstance().UnRegisterAppUpdateListener(parent.InstanceID, this);
        }

        public override void Update() {
            FSLogger.DebugC("CompAppsRecommendElement Update()");

            try
            {
                // If building the data throws, the exception is logged and UIJson keeps its
                // previous value, because the assignment never happens.
                UIJson = AcceleratorUIData();
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private String AcceleratorUIData()
        {
            AppsData appsRecommendData = Singleton<AppsRecommendManager>.GetInstance().AppsDataById(parent.InstanceID);

            // Missing data or icons hide the parent and yield null UI data; a later Update with
            // complete files makes it visible again.
            if (IconImageExist(appsRecommendData) == false) {
                FSLogger.DebugC("Visible False! %s1", parent.InstanceID);
                parent.Visible = false;
                return null;
            }

            FSLogger.DebugC("title(%s1) storeId:%s2 appsRecommendData.acceleratorIcon:%s3", appsRecommendData.title, appsRecommendData.storeId, appsRecommendData.acceleratorIcon);
            title = appsRecommendData.title;
            parent.Visible = true;

            ResourcePreview previewImage = new ResourcePreview();
            // Lock status is read fresh on each rebuild, which is why OnChangedLockApp only has to
            // call UpdateAll.
            previewImage.extension.is_lock = Singleton<WebAppCommon>.GetInstance().LockStatus(appsRecommendData.storeId);
            previewImage.title = appsRecommendData.title;
            previewImage.focused_icon = appsRecommendData.acceleratorIcon;
            previewImage.type = "ImagePreview";

            return ResourceApps.Data(ResourceApps.UIType.FS_THEATER_TOP_PREVIEW_TEXT, previewImage);
        }

        private bool IconImageExist(AppsData appsRecommendData)
        {
            // Returns true only if the accelerator icon file exists and at least one of the normal
            // or focused icon files exists; e.g. an existing accelerator icon, an empty normal
            // path and an existing focused icon give true.
            if( appsRecommendData == null )
                return false;

            // preview icon image check
            if( string.IsNullOrEmpty(appsRecommendData.acceleratorIcon) || !File.Exists(appsRecommendData.acceleratorIcon) )
                return false;

            // normal icon image check
            // need one icon image in normal condition
            if( (string.IsNullOrEmpty(appsRecommendData.normalIcon) || !File.Exists(appsRecommendData.normalIcon)) &&
                (string.IsNullOrEmpty(appsRecommendData.focusedIcon) || !File.Exists(appsRecommendData.focusedIcon)))
                return false;

            return true;
        }

        public string CompAppsRecommendTitle()
        {
            return title;
        }

        public void OnUpdateApp()
        {
            FSLogger.DebugC("OnUpdateApp");

            // The refresh is queued through FSEventManager instead of calling UpdateAll directly
            // from the listener callback.
            FSEventManager.Send(delegate(FSEventManager.Object o) { parent.UpdateAll(); }, null);
        }

        public string CompAppsRecommendStoreId()
        {
            return parent.InstanceID;
        }

        public void OnChangedLockApp(string storeId, bool islocked)
        {
            FSLogger.DebugC("storeId:%s1, islocked:%s2", storeId, islocked? "TRUE":"FALSE");
            // The storeId argument is only logged; the tile refreshes itself in full.
            parent.UpdateAll();
        }

        /// <summary>
        /// These other web-app notifications need no action for this tile.
        /// </summary>
        public void OnChangedUSBApp(string storeId, bool isExist) { }
        public void OnChangedSetupPreview(string storeId) { }
        public void OnWASIconUpdated() { }
    }
}
