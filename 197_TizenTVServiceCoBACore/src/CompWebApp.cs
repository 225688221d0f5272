/*
 * Represents one downloadable web app as a launcher tile, keyed by its store ID, which is also the
 * instance ID. SetID ties the component to that ID: it registers change listeners with
 * WebAppCommon, AppSyncManager and PreviewManager, builds one WebAppElement from the preview JSON,
 * and hides the tile when there is no focused icon. It also queues the menu-option check, and
 * starts a timer for apps whose icon sits under "/SmartTV/". Listener callbacks post their UI work
 * to FSEventManager, while file checks and metadata reads run on other threads. A component
 * without a parent skips all registration and preview handling.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Core.Util;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Webapp Component
    /// </summary>
    public class CompWebApp : Component, IChangedWebAppListener, ITimer, IContentStatusListener, IAppSync
    {
        /// <summary>
        /// Class identifier handed to the base constructor for every instance of this component.
        /// </summary>
        public static readonly string CLASS_ID = "d/webapp";
        private PreviewManager previewManager = null;
        private FSPowerManager powerManager = new FSPowerManager();
        /// <summary>
        /// Created only when a parent exists; OnUnInstallHandler uses it to drop the tile from the
        /// app list.
        /// </summary>
        private AppListManager alm = null;
        /// <summary>
        /// Copy of the instance ID taken in SetID; the USB callback compares against it and the
        /// icon check reads preview data by it.
        /// </summary>
        private string storeID = null;
        /// <summary>
        /// Key looked up in the installed application's metadata by CheckMenu to pick the tile's
        /// sub-menu option.
        /// </summary>
        private static string MENU_KEY = "http://developer.quavilor.com/tizen/metadata/menu";
        private CSTimer usbAppCheckTimer = null;
        /// <summary>
        /// Delay given to the one-off USB icon check timer: 1000 * 60 = 60,000.
        /// </summary>
        private static readonly uint TIMER_DELAY = 1000 * 60;
        /// <summary>
        /// Constructor for Webapp
        /// </summary>
        /// <param name="parent">Parent component</param>
        /// <param name="instanceId">Instance ID</param>
        public CompWebApp(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompWebApp:" + ID))
            {
                // A parentless instance gets neither manager, so SetID and OnExit take branches
                // that never touch previewManager or alm.
                if (parent != null)
                {
                    alm = new AppListManager();
                    previewManager = new PreviewManager();
                }
            }
        }

        /// <summary>
        /// Finalizer only logs.
        /// </summary>
        ~CompWebApp()
        {
            FSLogger.DebugC("Destructor CompLauncherApp:%s1", ID);
        }

        /// <summary>
        /// Set ID(instance identifier)
        /// </summary>
        /// <param name="instanceID">Instance ID</param>
        public override void SetID(string instanceID)
        {
            if (Parent != null)
            {
                // Unregistration happens only when an earlier non-empty ID is being replaced. The
                // first call skips it, and so does Run re-applying the same ID.
                if (!string.IsNullOrEmpty(this.InstanceID) && this.InstanceID != instanceID)
                {
                    // Unregistration is queued on the event thread and runs later, so the old ID
                    // is captured now, before base.SetID changes this.InstanceID.
                    string oldID = this.InstanceID;
                    FSEventManager.Send((FSEventManager.Object obj) =>
                    {
                        previewManager.UnregisterContentStatusListener(this, oldID);
                        Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(oldID, this);
                        Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(oldID, this);
                    }, null);
                }
            }

            // base.SetID updates InstanceID, so everything below registers and reads under the new
            // ID.
            base.SetID(instanceID);

            this.storeID = instanceID;

            if (Parent == null)
            {
                // Without a parent the element gets empty UI data and no listeners or preview
                // lookups are set up.
                this.Elements = new Element[] { new WebAppElement(this, "", instanceID) };
                this.CurrentElement = this.Elements[0];
            }
            else
            {
                // Registering under the new ID lets ID-filtered callbacks such as OnChangedUSBApp
                // and OnUpdate reach this component.
                Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(instanceID, this);
                Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(instanceID, this);
                previewManager.RegisterContentStatusListener(this, instanceID);

                FSLogger.DebugC("ID:%s1", ID);

                // Preview JSON for this store ID; it becomes the element's UI data and the source
                // of the focused icon path.
                string data = previewManager.Data(instanceID);
                FSLogger.DebugC("data:%s1", data);

                this.Elements = new Element[] { new WebAppElement(this, data, instanceID) };
                this.CurrentElement = this.Elements[0];

                string icon = "";
                JObject jobject;
                // Parsing is skipped for null or empty data. JObject.Parse throws on malformed
                // JSON, and that exception leaves SetID. A missing "focused_icon" key leaves icon
                // null, which hides the tile.
                if (!string.IsNullOrEmpty(data) && (jobject = JObject.Parse(data)) != null)
                {
                    icon = jobject.Value<string>("focused_icon");
                }

                // A hidden tile becomes visible again through OnUpdate or OnInstallcomplete.
                if (string.IsNullOrEmpty(icon))
                {
                    this.Visible = false;
                    FSLogger.DebugC("visible false");
                }

                // Menu detection is queued on the event thread, and DoAttachMenu then hands
                // CheckMenu to a parallel worker.
                FSEventManager.Send((FSEventManager.Object oo) =>
                {
                    DoAttachMenu(instanceID);
                }, null);


                // A null icon counts as false. An icon path containing "/SmartTV/" is treated as a
                // USB install whose file must be checked later.
                if (icon?.Contains("/SmartTV/") ?? false)
                {
                    FSLogger.DebugC("%s1 installed in USB. Need to check icon path is exist.", this.storeID);
                    // If timer creation fails, the error is only logged and the tile stays without
                    // a USB check.
                    try
                    {
                        this.usbAppCheckTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(CompWebApp.TIMER_DELAY);
                        this.usbAppCheckTimer.SetHandler(this);
                        this.usbAppCheckTimer.Start();
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Can't create timer %s1", e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="instanceId">storeID of WebApp</param>
        public static Component Alloc(Component parent, string instanceId)
        {
            // Factory with the same arguments as the constructor.
            return new CompWebApp(parent, instanceId);
        }

        /// <summary>
        /// Start to run webapp
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            // Re-applying the current ID rebuilds the element from the latest preview data and
            // registers the listeners again before the base run starts.
            this.SetID(this.InstanceID);
            base.Run(syncCount);
        }

        /// <summary>
        /// Exit component
        /// </summary>
        public override void OnExit()
        {
            FSLogger.DebugC("OnExit:%s1", InstanceID);
            base.OnExit();
            // A parentless instance registered nothing and has no preview manager, so there is
            // nothing to undo.
            if (Parent == null)
            {
                return;
            }

            string packageName = "";
            // An empty package name leaves the preview entry in place; only the listeners are
            // removed.
            Singleton<WebAppCommon>.GetInstance().GetPackageName2(InstanceID, ref packageName);
            FSLogger.DebugC("packageName: %s1", packageName);
            if (!string.IsNullOrEmpty(packageName))
            {
                // The preview entry is removed by package name only when CheckInMedia returns
                // false for this store ID.
                if (!PreviewManager.CheckInMedia(InstanceID))
                {
                    previewManager.Remove(packageName, true);
                }
            }

            // Unregistration happens after base.OnExit, using the same ID that SetID registered
            // under.
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(InstanceID, this);
            Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(InstanceID, this);
            previewManager.UnregisterContentStatusListener(this, InstanceID);
        }

        /// <summary>
        /// On selected launcher
        /// </summary>
        /// <param name="element">Element</param>
        public override void OnSelected(Element element)
        {
            // t.Check() marks the steps inside this block; the CheckTime is disposed when the
            // block ends.
            using (CheckTime t = new CheckTime("id:" + this.ID + ", stored_id:" + InstanceID))
            {
                base.OnSelected(element);

                t.Check();
                // When the helper returns true, an uninstall prompt takes over, with
                // OnUnInstallHandler as its callback, and nothing is launched.
                if (Util.Message.ShowNeedToUninstallMessage(InstanceID, this.OnUnInstallHandler))
                {
                    return;
                }

                t.Check();
                string appId = "";
                // Any exception from the app ID lookup is treated like an unknown app ID.
                try
                {
                    Singleton<WebAppCommon>.GetInstance().GetAppId(InstanceID, ref appId);
                }
                catch
                {
                    appId = "";
                }

                // With no app ID, the store application opens this widget's detail page if it is
                // installed; otherwise a "try again" message is shown.
                if (string.IsNullOrEmpty(appId))
                {
                    if (AppManagerExtension.IsApplicationInstalled("com.quavilor.tv.store"))
                    {
                        // The launch arguments ask for the detail sub-menu for this widget ID,
                        // naming this package as both caller and relocation target.
                        Dictionary<string, string> map = new Dictionary<string, string>();
                        map.Add("Sub_Menu", "detail");
                        map.Add("widget_id", InstanceID);
                        map.Add("caller_id", DB.PACKAGE_NAME);
                        map.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                        t.Check();
                        AppLauncher.LaunchApp("com.quavilor.tv.store", map);
                    }
                    else
                    {
                        CompWebApp.ShowMsgSourceServiceNotReady();
                    }
                }
                else
                {
                    // With a known app ID, the app is launched by its store ID through the
                    // downloadable-apps launcher.
                    AppLauncher.LaunchDownloadApps(InstanceID);
                }
            }
        }

        /// <summary>
        /// On Focused launcher
        /// </summary>
        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
        }

        /// <summary>
        /// Check if I want to focus
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.DebugC("storeId:%s1", this.storeID);
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Return content information
        /// </summary>
        public override string ContentInfo()
        {
            // The cast relies on SetID always placing a WebAppElement as the current element.
            return ((WebAppElement)this.CurrentElement).WebAppTitle();
        }

        /// <summary>
        /// Return content type
        /// </summary>
        public override string ContentType()
        {
            // Every web app tile reports the same content type.
            return "app";
        }

        /// <summary>
        /// Voice search
        /// </summary>
        public override string VoiceName()
        {
            // Voice search uses the same title as ContentInfo.
            return ((WebAppElement)this.CurrentElement).WebAppTitle();
        }

        /// <summary>
        /// The check runs on a new thread so the timer callback returns at once; the callback
        /// itself returns false.
        /// </summary>
        public bool OnTimer()
        {
            Thread th = new Thread(() => CheckAppInUSB());
            th.Start();
            return false;
        }

        /// <summary>
        /// Notifications for other store IDs are ignored; all UI work for this one is posted to the
        /// event thread.
        /// </summary>
        public void OnChangedUSBApp(string storedId, bool isExist)
        {
            FSLogger.ErrorC("OnChangedUSBApp: %s1/%s2", storedId, isExist ? "T" : "F");
            if (storedId != storeID)
            {
                /* Do nothing */
            }
            else if (isExist)
            {
                FSLogger.ErrorC("%s1/%s2 --> Update launcher icon", storedId, isExist ? "T" : "F");
                // Fetches the current focused and unfocused icon paths from the app info and
                // compares each with the stored preview value.
                FSEventManager.Send((obj) =>
                {
                    var targetApp = Common.FSWebApp.GetAppInfoByStoreIdOrAppId(storeID);
                    var unfocusedPath = Common.FSWebApp.GetWasIcon(targetApp, Common.FSWebApp.WasIconType.ATTRIBUTE_UNFOCUSED);
                    FSLogger.ErrorC("unfocused_path : %s1", unfocusedPath);
                    var focusedPath = Common.FSWebApp.GetWasIcon(targetApp, Common.FSWebApp.WasIconType.ATTRIBUTE_FOCUSED);
                    FSLogger.ErrorC("focused_path : %s1", focusedPath);

                    var preview = new PreviewManager();
                    string iconPath = "";

                    bool isUpdated = false;

                    // An icon is written when the preview has no entry or holds a different path.
                    // For example, a stored "x/f.png" against a current "y/f.png" is rewritten.
                    if (preview.Get(storeID, "focused_icon", ref iconPath) == false || iconPath != focusedPath)
                    {
                        FSLogger.DebugC("Update focused icon");
                        preview.Set(storeID, "focused_icon", focusedPath);
                        isUpdated = true;
                    }

                    iconPath = "";
                    if (preview.Get(storeID, "unfocused_icon", ref iconPath) == false || iconPath != unfocusedPath)
                    {
                        FSLogger.DebugC("Update unfocused icon");
                        preview.Set(storeID, "unfocused_icon", unfocusedPath);
                        isUpdated = true;
                    }

                    // The element's UI JSON is refreshed and the elements are updated only if an
                    // icon changed; UpdateItem runs in either case.
                    if (isUpdated)
                    {
                        var data = preview.Data(this.InstanceID);
                        FSLogger.DebugC("data:%s1", data);
                        this.CurrentElement.UIJson = data;
                        UpdateElements();
                    }

                    UpdateItem();
                }, new FSEventManager.Object());
            }
            else
            {
                // When the USB app is gone, the tile is removed from the app list on the event
                // thread.
                FSLogger.ErrorC("%s1/%s2 --> Remove component", storedId, isExist ? "T" : "F");
                FSEventManager.Send((obj) =>
                {
                    var alm = new AppListManager();
                    alm.RemoveComponent(ID);
                }, new FSEventManager.Object());
            }
        }

        /// <summary>
        /// Refreshes everything for any lock change, without checking the store ID or the lock
        /// state.
        /// </summary>
        public void OnChangedLockApp(string storedId, bool islocked)
        {
            UpdateAll();
        }

        public void OnChangedSetupPreview(string storeId)
        {
        }

        public void OnWASIconUpdated()
        {
        }
        
        public void OnProgress(bool dim, int percent, string progress_img)
        {
        }

        /// <summary>
        /// Only a hidden tile fetches its icons after install; a visible tile is left unchanged.
        /// </summary>
        public void OnInstallcomplete()
        {
            FSLogger.DebugC("Install Complete:%s1", InstanceID);

            if (!Visible)
            {
                FSEventManager.Send((obj) =>
                {
                    UpdateIcon();
                }, new FSEventManager.Object());
            }
        }

        private void UpdateIcon()
        {
            FSLogger.ErrorC("UpdateIcon:%s1", InstanceID);
            string title;
            string focusedIcon;
            string unfocusedIcon;
            string updateTime;
            var preview = new PreviewManager();
            // On success, the icons and the title are written into the preview, the tile is made
            // visible and everything is refreshed. On failure the call is only logged and the tile
            // stays hidden.
            if (Common.FSWebApp.AddToHome(InstanceID, out title, out focusedIcon, out unfocusedIcon, out updateTime))
            {
                FSLogger.ErrorC("id:%s1 title:%s2, focus:%s3, unfocus:%s4", InstanceID, title, focusedIcon, unfocusedIcon);
                preview.Set(InstanceID, "focused_icon", focusedIcon);
                preview.Set(InstanceID, "unfocused_icon", unfocusedIcon);
                preview.Set(InstanceID, "title", title, true);
                this.Visible = true;
                UpdateAll();
            }
            else
            {
                FSLogger.ErrorC("Fail to get WAS info", InstanceID);
            }
        }

        /// <summary>
        /// Uninstalls the app, detaches this component from its parent, then removes it from the
        /// app list. Its alm comes from the constructor's parent branch.
        /// </summary>
        private void OnUnInstallHandler()
        {
            FSLogger.DebugC("Uninstall and Remove tile: %s1", InstanceID);

            Common.FSWebApp.Uninstall(InstanceID);
            this.Parent.RemoveChild(this);
            alm.RemoveComponent(ID);
        }

        /// <summary>
        /// One-button information dialog telling the user to try again later.
        /// </summary>
        private static void ShowMsgSourceServiceNotReady()
        {
            List<Button> buttons = new List<Button>
            {
                new Button(ResourceCommon.Text(ResourceCommon.TextType.Ok))
            };
            var title = ResourceCommon.Text(ResourceCommon.TextType.Information);
            var message = ResourceCommon.Text(ResourceCommon.TextType.UpdateingTryAgain);
            var msgbox = new MessageBox(title, message, buttons);
            msgbox.Show();
        }

        /// <summary>
        /// The menu option comes from the app's metadata value when present; otherwise it comes
        /// from the content ID.
        /// </summary>
        private void CheckMenu()
        {
            using (CheckTime t = new CheckTime("CheckMenu/" + this.InstanceID))
            {
                ApplicationInfo info = null;
                try
                {
                    info = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(this.InstanceID);
                }
                catch (InvalidOperationException e)
                {
                    FSLogger.ErrorC("InstanceID:%s1, ERROR:%s2", this.InstanceID, e.Message);
                }
                t.Check();
                // "none" and any unrecognized value give no menu and pin the tile with
                // fixed_position "true". "move" and "remove" set their option and leave
                // fixed_position untouched.
                if (info != null && info.Metadata.ContainsKey(MENU_KEY))
                {
                    var value = info.Metadata[MENU_KEY];
                    FSLogger.DebugC("value:%s1", value);
                    switch (value)
                    {
                        case "none":
                        default:
                            this.MenuOption = Component.SubMenu.None;
                            previewManager.Set(InstanceID, "fixed_position", "true");
                            break;
                        case "move":
                            this.MenuOption = Component.SubMenu.Move;
                            break;
                        case "remove":
                            this.MenuOption = Component.SubMenu.Remove;
                            break;
                    }
                }
                else
                {
                    // The content ID is read from the preview first and falls back to the
                    // downloadable app info when empty.
                    string contentId = "";
                    previewManager.Get(InstanceID, "contentId", ref contentId);
                    if (string.IsNullOrEmpty(contentId))
                    {
                        var downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(InstanceID);
                        if (downloadableApp != null)
                        {
                            contentId = downloadableApp.ContentID;
                        }
                        else
                        {
                            FSLogger.ErrorC("downloadableApp info is null. %s1", this.InstanceID);
                        }
                    }
                    // Only this one content ID gets no menu and a fixed position. Any other value,
                    // including an empty one, gets MoveAndRemove and fixed_position "false".
                    if (string.Equals(contentId, "QUAVILOR_SERVICE1"))
                    {
                        this.MenuOption = Component.SubMenu.None;
                        previewManager.Set(InstanceID, "fixed_position", "true");
                    }
                    else
                    {
                        this.MenuOption = Component.SubMenu.MoveAndRemove;
                        previewManager.Set(InstanceID, "fixed_position", "false");
                    }
                }
                FSLogger.DebugC("==============> %s1", FSLogger.GetEnumName(this.MenuOption));
            }
        }

        /// <summary>
        /// Updates for other IDs return early. Visible is set on the calling thread, while
        /// UpdateAll is queued on the event thread.
        /// </summary>
        void IContentStatusListener.OnUpdate(string id)
        {
            FSLogger.DebugC("OnUpdate %s1 vs %s2 ", id, this.InstanceID);
            if (id != this.InstanceID)
            {
                return;
            }
            using (var t = new CheckTime("OnUpdate : " + id + ", InstanceID:" + this.InstanceID))
            {
                t.Check();
                this.Visible = true;
                FSEventManager.Send((obj) =>
                {
                    UpdateAll();
                }, new FSEventManager.Object());
            }
        }

        /// <summary>
        /// The argument is used only for logging, because CheckMenu reads this.InstanceID.
        /// Exceptions are logged so they do not escape the worker task.
        /// </summary>
        private void DoAttachMenu(string instanceID)
        {
            FSLogger.DebugC("DoAttachMenu : %s1", instanceID);
            FSParallelThread.Task((o) =>
            {
                try
                {
                    CheckMenu();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return null;
            }, null);
        }

        private void CbUpdateAll(FSEventManager.Object obj)
        {
            UpdateAll();
        }

        /// <summary>
        /// The file check runs off the event thread. The tile is removed when the preview has no
        /// focused_icon entry or the file at that path does not exist.
        /// </summary>
        private void CheckAppInUSB()
        {
            var preview = new PreviewManager();
            string iconPath = "";
            bool exist = false;
            if (previewManager.Get(storeID, "focused_icon", ref iconPath))
            {
                var fileInfo = new FileInfo(iconPath);
                exist = fileInfo.Exists;
            }
            FSLogger.InfoC("%s1: %s2 --> exist[%s3]", this != null ? this.storeID : null, iconPath, exist ? "T" : "F");
            if (!exist)
            {
                FSLogger.ErrorC("Remove Component %s1 icon path is not exist", this != null ? this.storeID : null);
                // The removal is posted to the event thread, like the other UI-changing steps in
                // this class.
                FSEventManager.Send((obj) =>
                {
                    var alm = new AppListManager();
                    alm.RemoveComponent(ID);
                }, new FSEventManager.Object());
            }
        }
    }
}
