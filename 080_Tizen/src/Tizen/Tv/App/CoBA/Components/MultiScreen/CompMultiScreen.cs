/*
 * Keeps a set of preview layers (sources, apps, live TV channels, contents and a graphic-only
 * layer) in step with what is on screen, hiding any layer or tile that shows what is already
 * playing. Config keys, package, connection, source-list, Android-app, rotation and BPI events are
 * each turned into a top-app-list JSON string, read from a key or built by FullScreenAppData, and
 * passed to HandlePreviewVisibility. That method routes each child layer by class ID and matches
 * quoted IDs inside the JSON. Work on components is mostly posted to the main thread with
 * FSEventManager.Send, often inside a BPI bulk operation. When no child layers exist yet, a retry
 * timer and a 60-second polling thread re-run the refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.Network.Connection;
using Tizen.TV.Application.Android;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.Curl;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.MVMultiHDMI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Tizen.TV.System.DeviceTracker;
using MSView.Controls;
using Tizen.TV.Android.Utils;
using CompMultiScreen.CompMultiScreen.Control;
using AppContext = Tizen.TV.Application.Android.AppContext;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /**
     * @brief MultiScreen class can launch MVP.
     * @see Component
     */
    class CompMultiScreen : Component, IDisclaimerChangedListener, IConfigIntListener, IConfigStrListener, IAdditionalConfigStrListener, OnBPIListener, ITimer
    {
        /**
         * @brief Class ID of the component.
         */
        public static readonly string CLASS_ID = "d/multiscreen";
        /// <summary>
        /// Created in the constructor and released in OnExit.
        /// </summary>
        private MultiViewKeyEventHandler keyEventHandler = null;
        /// <summary>
        /// Holds the exact delegate handed to SourceManager, so FinalizePreviewEvent can unregister
        /// that same instance; null means nothing is registered.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        /// <summary>
        /// Source type prefixes handled by the tv-viewer. OnSourceListChangedEvent matches them
        /// with StartsWith, and IsTvViewerSourceType matches them with Contains and Except against
        /// top-app source types that have had their digits removed, so "HDMI2" counts as "HDMI".
        /// </summary>
        private static readonly List<string> SourceTypeCheckList = new List<string> {"TV", "AV", "COMP", "HDMI", "DISPLAYPORT", "DISPLAY_PORT", "USB_C"};
        /// <summary>
        /// The same prefixes without "TV". IsTvHdmiSeparationSupport selects this list, so live TV
        /// and the external inputs form separate groups, and a TV entry in the top app list does
        /// not hide HDMI tiles.
        /// </summary>
        private static readonly string[] TVViewerSub1SourceTypes = { "AV", "COMP", "HDMI", "DISPLAYPORT", "DISPLAY_PORT", "USB_C" };
        /// <summary>
        /// Layers that CoordinateGroupTitle leaves out entirely, so they never receive or lose the
        /// source group title.
        /// </summary>
        private static readonly List<string> SkipGroupComponentID = new List<string> { CompMultiScreenPresetLayer.CLASS_ID, CompMultiScreenRecentLayer.CLASS_ID, CompMultiScreenSavedLayer.CLASS_ID, CompMultiScreenMMOLayer.CLASS_ID };
        /// <summary>
        /// Layers that compete for the source group title. Among these, the first visible one in
        /// child order gets the title and the rest get an empty title.
        /// </summary>
        private static readonly List<string> FirstGroupCompontID = new List<string> { CompMultiScreenAppsLayer.CLASS_ID, "s/source.layer" };

        /**
         * @brief Constructor of the CompMultiScreen class.
         * @pre none
         * @post none
         * @param parent Component's parent
         * @param instanceId Instance ID
         * @return none
         * @see none
         */
        public CompMultiScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[MVP] Construct CompMultiScreen");
            // The component has a single launcher element, which also becomes the current element
            // just below.
            Elements = new[] {
                 new CompMultiScreenLauncherElement(this),
            };
            CurrentElement = Elements[0];
            // The handler is bound to this component. OnExit drops the reference by setting it to
            // null.
            keyEventHandler = new MultiViewKeyEventHandler(this);
        }

        public override void Run(int syncCount = 0)
        {
            // The base run happens before the support check. With multiview unsupported, the
            // component is hidden and returns without a control, MMO data, disclaimer handler or
            // preview events.
            base.Run(syncCount);
            if (Common.IsMultiViewSupport == false)
            {
                FSLogger.Error("[MVP] Do nothing!!! MultiView Support is off!!!");
                Visible = false;
                return;
            }

            // Child layers come from CompMultiScreenList through this control. Every visibility
            // handler reads them with ChildAll, which can be null or empty until they are built,
            // hence the retry timer and the polling thread started later.
            m_control = new ComponentControl(this, new CompMultiScreenList(this));
            m_control.Load(1);

            /** Initialize MMO data */
            Singleton<MMODataControl>.GetInstance().Initialize();

            /** Register event handler to refress PIG ratio. */
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

            /** Register event for Eden Preview */
            if (Common.IsEdenPreviewSupport)
            {
                // Uses the same flag check as OnExit, so registration and unregistration stay
                // paired.
                InitializePreviewEvent();
            }
        }

        /**
         * @brief Finalize function of class.
         * @pre none
         * @post none
         * @param none
         * @return none
         * @see Component
         */
        public override void OnExit()
        {
            // Releases in roughly the reverse order of Run. There is no IsMultiViewSupport check
            // here, so the disclaimer unregistration and MMO termination also run for an instance
            // whose Run returned early.
            base.OnExit();
            keyEventHandler = null;
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);

            /** Unregister event for Eden Preview */
            if (Common.IsEdenPreviewSupport)
            {
                FinalizePreviewEvent();
            }

            /** Terminate MMO data */
            Singleton<MMODataControl>.GetInstance().Terminate();
        }

        /**
         * @brief Get the content type of the component.
         * @pre none
         * @post none
         * @param none
         * @return Content type.
         * @see Component
         */
        public override string ContentType()
        {
            return "multiview";
        }

        public override string ContentInfo()
        {
            return "com.quavilor.tv.multiscreen";
        }

        /**
         * @brief Allocates CompMultiScreen.
         * @pre none
         * @post none
         * @param parent Component's parent
         * @param instanceId instance ID
         * @return CompMultiScreen class object.
         * @see ComponentManager.cs
         */
        /* MUST */
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreen(parent, instanceId);
        }

        /**
         * @brief OnShow method.
         * @pre none
         * @post none
         * @param none
         * @return none
         * @see Component
         */
        public override void OnShow()
        {
            FSLogger.Debug("[MVP]");
            base.OnShow();
        }

        /**
         * @brief OnHide method.
         * @pre none
         * @post none
         * @param none
         * @return none
         * @see none
         */
        public override void OnHide()
        {
            FSLogger.Debug("[MVP]");
            base.OnHide();
        }

        /**
         * @brief OnPrepare method.
         * @pre none
         * @post none
         * @param none
         * @return none
         * @see none
         */
        public override void OnPrepare()
        {
            FSLogger.Debug("[MVP]");
            base.OnPrepare();
        }

        /**
        * @brief OnSelected method.
        * @pre none
        * @post none
        * @param element
        * @return none
        * @see none
        */
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.Debug("[MVP] " + ID + " Selected");
            /** Show b2b popup if B2B Option is ON, App download is OFF and network connection is off. */
            if (Common.IsB2bOptionSupport && !Common.IsAppsDownloadable && !FSNetworkUtil.FlagNetworkConnected())
            {
                FSLogger.Error("show b2b popup");
                MessageBox message = new MessageBox(ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.NOT_ACCESSABLE_NETWORK),
                    ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.B2B_IS_ON_CHECK_SETTINGS), new List<MessageBox.Button> {
                        new MessageBox.Button(ResourceMultiScreen.Text(ResourceMultiScreen.ButtonType.OK), null),
                    }, 0, DimType.SCREEN_DIM);
                message.Show();
            }
        }

                /**
         * @brief Initialize Preview Event
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void InitializePreviewEvent()
        {
            // All the handlers below report back into this component. Adding a handler here
            // without removing it in FinalizePreviewEvent would leave it subscribed after exit.
            Singleton<SupportedAppManager>.GetInstance().SupportedAppListChangedEventHandler += new SupportedAppManager.SupportedAppListChangedEvent(SupportedAppListChangedEvent);
            // Changes to these two keys reach the FSConfigAdapter.StrKey overload of OnChange,
            // which only asks SupportedAppManager to refresh its list.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.EDEN_MULTISCREEN_PREVIEW_TOP_APP_LIST, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PRELOAD_MULTIVIEW_MSP_VALUE, this);

            // Package install and update progress goes to PackageEventHandler, which reacts only
            // once a package reaches the Completed state.
            Tizen.Applications.PackageManager.UpdateProgressChanged += PackageEventHandler;
            AppContext.CurrentAndroidApplicationChanged += OnChangeCurrentAndroidApplication;

            // The delegate is stored in a field so the same instance can be passed to
            // UnregisterEventHandler later.
            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);

            RegisterNetworkEvent();
            RegisterPreviewEvent();

            // A snapshot of the provider-pass flag. The "db/cncontentbrowser/mango_register" case
            // of OnChange compares against it and refreshes the previews only when the flag flips.
            isAndroidServiceProviderPass = Common.IsAndroidServiceProviderPass;
            // A new Thread is a foreground thread by default. This one sleeps 2 seconds per pass
            // for 30 passes, whether or not the layers ever appear.
            new global::System.Threading.Thread(() => MonitorSourceLayer()).Start();
        }

        /**
         * @brief Finalize Preview Event
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void FinalizePreviewEvent()
        {
            // Undoes InitializePreviewEvent. The preview and network hooks are removed first, and
            // the source, config, package, Android and supported-app hooks after them.
            UnregisterPreviewEvent();
            UnregisterNetworkEvent();

            // The null check with reset makes a second call harmless, because the source list
            // handler is only unregistered while the field still holds it.
            if (delegateSourceListChangedEvent != null)
            {
                SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                delegateSourceListChangedEvent = null;
            }

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.EDEN_MULTISCREEN_PREVIEW_TOP_APP_LIST, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PRELOAD_MULTIVIEW_MSP_VALUE, this);

            Tizen.Applications.PackageManager.UpdateProgressChanged -= PackageEventHandler;
            AppContext.CurrentAndroidApplicationChanged -= OnChangeCurrentAndroidApplication;
            // Removing a newly built delegate still works: C# compares delegates by target and
            // method, so this one equals the one added in InitializePreviewEvent.
            Singleton<SupportedAppManager>.GetInstance().SupportedAppListChangedEventHandler -= new SupportedAppManager.SupportedAppListChangedEvent(SupportedAppListChangedEvent);
        }

        /**
         * @brief MonitorSourceLayer function
         * @description Make sure SourceLayer is available.
         * During booting sometimes there is no SourceLayer.
         * Retry 60 seconds until makes sure the SourceLayer is Available.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void MonitorSourceLayer()
        {
            // Runs on its own thread: 30 passes with a 2-second sleep each, about 60 seconds. A
            // pass acts only when the tile count under "s/source.layer" differs from the previous
            // pass. For counts 0, 0, 3, 3, 4 it reloads on the third and fifth passes. It calls
            // ReloadAllGroups(false), which refreshes preview items without rebuilding children.
            int retryCount = 30;
            int lastTilesCount = 0;
            int tilesCount = 0;
            /** Monitor SourceLayer for 60 second */
            while (retryCount-- > 0)
            {
                global::System.Threading.Thread.Sleep(2000);
                List<Component> children = ChildAll();
                if (children == null || children.Count == 0)
                {
                    FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                    continue;
                }

                try
                {
                    foreach (Component layer in children)
                    {
                        if (layer.ClassID == "s/source.layer")
                        {
                            List<Component> tiles = layer.ChildAll();
                            // A missing tile list counts as 0 tiles, so a source layer losing
                            // every tile also counts as a change and triggers a refresh.
                            tilesCount = tiles?.Count ?? 0;
                            if (lastTilesCount != tilesCount)
                            {
                                FSLogger.Error($"[MVP][{retryCount}] source tiles : [{lastTilesCount} -> {tilesCount}]");
                                lastTilesCount = tilesCount;
                                /** Reload all group */
                                /** After this function has done notify an event from apps to Multiview plugin, 
                                 * then a child widget will be created. */
                                ReloadAllGroups(false);
                            }
                            else
                            {
                                FSLogger.Error($"[MVP][{retryCount}] no change: [{lastTilesCount}|{tilesCount}]");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from walking the layers, for example while children change, is
                    // logged. The loop then continues with the next pass.
                    FSLogger.Error("[MVP] cannot access PreviewLayer : " + e.Message);
                }
            }
        }

        /**
         * @brief ReloadAllGroups function
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void ReloadAllGroups(bool reload = true)
        {
            // The work is queued for the main thread and does not happen here. With reload true,
            // ReloadChild runs first so that UpdateMultiviewPreviewItems applies visibility to the
            // newly built children. With false, only the refresh runs.
            FSLogger.Error($"[MVP] ReloadAllGroups:[{reload}]");
            /** After this function has done notify an event from app to Multiview plugin,
             * then a child widget will be created. */
            /** Send event to main thread to call ReloadChild()*/
            FSEventManager.Send(o =>
            {
                if (reload)
                {
                    ReloadChild();
                }
                UpdateMultiviewPreviewItems();
            });
        }

        /**
         * @brief  Register network event function
         * @pre none
         * @post none
         * @param none
         * @return none
         * @see none
         */
        private void RegisterNetworkEvent()
        {
            try
            {
                // Any exception from subscribing is only logged, so the component carries on
                // without connection-type updates.
                ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Exception: " + e.Message);
            }
        }

        /**
         * @brief  Unregister network event function
         * @pre none
         * @post none
         * @param none
         * @return none
         * @see none
         */
        private void UnregisterNetworkEvent()
        {
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Exception: " + e.Message);
            }
        }

        /**
         * @brief OnConnectionTypeChanged method.
         * @details The method will be called when the connection type is changed.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        public void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            // The event argument may be null, so the log uses ?. to read it. The connection type
            // does not affect the result: every change requests a child reload.
            FSLogger.Error($"[MVP] OnConnectionTypeChanged type:{e?.ConnectionType}");
            RequestToReloadChild();
        }

        /**
         * @brief OnDisclaimerChanged method from IDisclaimerChangedListener.
         * @details The method will be called when disclaimer is changed.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.Info("[MVP] ");
            // The argument is ignored. Any disclaimer change leads to a full child reload on the
            // main thread.
            RequestToReloadChild();
        }

        /**
         * @brief request to reload child
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        public void RequestToReloadChild([global::System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            /* After this function has done notify an route event to Multiview plugin, 
             * then a child widget will be created.
             */
            /* Send event to main thread to call ReloadChild()*/
            FSEventManager.Send(o =>
            {
                // CallerMemberName fills caller with the name of the calling member, for example
                // "OnDisclaimerChanged". The name is logged when the queued reload runs.
                FSLogger.Error("[MVP] caller:" + caller);
                if (Common.IsEdenPreviewSupport)
                {
                    // When IsEdenPreviewSupport is on, the supported app list is asked to refresh
                    // before the children reload.
                    Singleton<SupportedAppManager>.GetInstance().UpdateInThread();
                }
                ReloadChild();
            });
        }

        /**
         * @brief SupportedAppListChangedEvent method.
         * @details The method will be called when Supported App List is changed.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void SupportedAppListChangedEvent()
        {
            // Only runs while IsEdenPreviewSupport is on, because InitializePreviewEvent attaches
            // it. Both lists are sorted in place, so SequenceEqual ignores order. An old list [b,
            // a] and a new list [a, b] compare equal and cause no reload.
            FSLogger.Info("[MVP] ");
            List<string> appIDList;
            Singleton<SupportedAppManager>.GetInstance().GetSupportedAppList(out appIDList);

            /** sort list for comparing list */
            oldAppIDs.Sort();
            appIDList.Sort();

            if (!oldAppIDs.SequenceEqual(appIDList))
            {
                // The field now refers to the new, sorted list, which becomes the baseline for the
                // next comparison.
                oldAppIDs = appIDList;
                FSLogger.Error("[MVP] Supported Apps are changed!");
                
                /** Reload all group */
                /** After this function has done notify an event from app to Multiview plugin,
                 * then a tile will be created. */
                ReloadAllGroups(true);
            }

            // The preview refresh is queued whether or not the list changed. When it changed,
            // ReloadAllGroups has already queued its own reload and refresh ahead of this one.
            FSEventManager.Send(o =>
            {
                UpdateMultiviewPreviewItems();
            });
        }

        /**
         * @method OnChange
         * @description VCONF CHANGED - Int
         */
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // Only NUM_OF_ADD_VIEW_AVAILABLE is handled; other integer keys are only logged.
            // IsVirtualServiceAvailable reads this same key for the "TVPLUS" tile, so a full group
            // reload re-evaluates that tile.
            FSLogger.Info($"[MVP] INT VConf OnChange : {key}");
            switch (key)
            {
                // Monitor virtual service count
                case FSConfigAdapter.IntKey.NUM_OF_ADD_VIEW_AVAILABLE:
                    FSLogger.Error("[MVP] Virtual Service Count is changed!");
                    ReloadAllGroups(true);
                    break;
            }
        }

        /**
         * @method OnChange
         * @description VCONF CHANGED - String
         */
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Two groups of keys. The app-list keys only ask SupportedAppManager for an update.
            // The preload keys rebuild children and live-TV layers on the main thread. Any other
            // key is only logged.
            FSLogger.Info($"[MVP] STR VConf OnChange : {key}");
            switch (key)
            {
                case FSConfigAdapter.StrKey.EDEN_MULTISCREEN_PREVIEW_TOP_APP_LIST:
                case FSConfigAdapter.StrKey.PRELOAD_MULTIVIEW_MSP_VALUE:
                    FSLogger.Error("[MVP] Supported Apps are changed!");
                    Singleton<SupportedAppManager>.GetInstance().UpdateInThread();
                    break;

                case FSConfigAdapter.StrKey.MULTIVIEW_PRELOAD_LEFT:
                case FSConfigAdapter.StrKey.MULTIVIEW_PRELOAD_RIGHT:
                    FSEventManager.Send(o =>
                    {
                        // The bulk operation wraps the child reload, the live-TV layer reloads and
                        // the title coordination, and ends when the using block is disposed.
                        using (BPIFactory.GetInstance().NewBulkOperation())
                        {
                            FSLogger.Error("[MVP] " + key.ToString() + " is changed!");
                            ReloadChild();
                            /** Reload multiscreen layer */
                            List<Component> layers = ChildAll();
                            layers?.ForEach(comp =>
                            {
                                if (comp.ClassID != null && comp.ClassID.StartsWith(Globals.LIVETV_CONTENTS_CLASSID_PREFIX))
                                {
                                    FSLogger.Error("[MVP] reload : [" + comp.ID + "]");
                                    comp.ReloadChild();
                                }
                            });
                            // Group titles are set again last, once the visibility of the reloaded
                            // layers is known.
                            RequestCoordinateGroupTitle();
                        }
                    });
                    break;
            }
        }

        /**
         * @brief PackageEventHandler method.
         * @details The method will be called when package state is changed.
         * @pre none
         * @post none
         * @param sender Sender
         * @param e Event
         * @return none
         */
        private void PackageEventHandler(object sender, PackageManagerEventArgs e)
        {
            // Only Completed events are acted on. A completed package triggers an update only when
            // its ID is in the supported app package list, so installs of other packages are
            // ignored. Any exception from the lookup is logged and swallowed.
            FSLogger.Info($"[MVP] PackageEventHandler! e.PackageId:{e.PackageId}, e.Progress:{e.Progress}, e.State:{e.State}");

            if (e.State.Equals(PackageEventState.Completed))
            {
                try
                {
                    // This empty list is replaced by the out parameter of the next call.
                    List<string> packageIDList = new List<string>();

                    /** If package list has the new packageID then update supported app list. */
                    Singleton<SupportedAppManager>.GetInstance().GetSupportedAppPackageIdList(out packageIDList);
                    if (packageIDList.Contains(e.PackageId))
                    {
                        FSLogger.Error("[MVP] Supported Apps are changed!");
                        Singleton<SupportedAppManager>.GetInstance().UpdateInThread();
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Error("Fail to get app info:" + exception.Message);
                }
            }
        }

        /**
         * @brief OnChangeCurrentAndroidApplication method.
         * @details The method will be called when android application changed.
         * @pre none
         * @post none
         * @param sender Sender
         * @param e Argument
         * @return none
         */
        private void OnChangeCurrentAndroidApplication(object sender, CurrentAndroidApplicationChangedEventArgs e)
        {
            // Acts only when the Android app ID is non-empty, is not the dummy launcher and
            // multiview is off. In that case it builds a one-entry top app list for the app, so
            // previews showing that app are hidden.
            FSLogger.Error("[MVP] OnChangeCurrentAndroidApplication " + e.ApplicationId);
            if (string.IsNullOrEmpty(e.ApplicationId))
            {
                FSLogger.Error("[MVP] Android Application ID is null or empty.");
            }
            else if ("com.quavilor.tv.dummylauncher".Equals(e.ApplicationId))
            {
                FSLogger.Info("[MVP] Don't need to handle event. AppID:[com.quavilor.tv.dummylauncher]");
            }
            else if (!Common.IsMultiViewOff())
            {
                FSLogger.Info("[MVP] Don't need to handle event. Multiview is ON");
            }
            else
            {
                // The ID is copied to a local before being captured by the queued lambda, which
                // runs later on the main thread.
                string _appId = e.ApplicationId;
                /* After this function has done notify an route event to Multiview plugin, 
                * then a child widget will be created.
                */
                /* Send event to main thread to call ReloadChild()*/
                FSEventManager.Send(o =>
                {
                    using (BPIFactory.GetInstance().NewBulkOperation())
                    {
                        DownloadableApp currentApp = FSWebApp.GetAppInfoByStoreIdOrAppId(_appId);
                        // A multiview-capable Android app gets an empty SourceType, so no source
                        // tile is hidden for it. Otherwise the current source type is recorded,
                        // and the matching source tiles are hidden.
                        string sourceType = ConfigManager.IsMultiviewSupportAndroidApp(_appId) ? string.Empty : SourceHandler.GetCurrentSourceType();
                        /** New concept for uhd resource */
                        string changedData = FullScreenAppData(_appId, currentApp?.StoreId ?? _appId,
                           sourceType);
                        FSLogger.Error("[MVP] HandleFullScreenAppIDEvent androidAppId:" + _appId);
                        HandlePreviewVisibility(changedData);
                        RequestCoordinateGroupTitle();
                    }
                });
            }
        }

        /**
         * @brief OnSourceListChangedEvent method.
         * @details The method will be called when source list is changed.
         * @pre none
         * @post none
         * @param sender
         * @param e
         * @return none
         */
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Error("[MVP] OnSourceListChangedEvent");
            bool found = false;
            List<string> sourceIDList = new List<string>();
            if (e.addedList != null && e.addedList.Count > 0)
            {
                sourceIDList.Concat(e.addedList);
            }

            if (e.mbrChangedList != null && e.mbrChangedList.Count > 0)
            {
                sourceIDList.Concat(e.mbrChangedList.Keys);
            }

            if (e.modifiedList != null && e.modifiedList.Count > 0)
            {
                sourceIDList.Concat(e.modifiedList);
            }

            if (e.removedList != null && e.removedList.Count > 0)
            {
                sourceIDList.Concat(e.removedList);
            }

            foreach (string sourceID in sourceIDList)
            {
                FSLogger.Error("[MVP]     Changed SourceID:[" + sourceID + "]");
                found = SourceTypeCheckList.Any(id => sourceID.StartsWith(id));
                if (found)
                {
                    break;
                }
            }
            FSLogger.Error("[MVP] Found Changed Source!");
            // Reloads the children with ReloadChild and then refreshes the preview items, both
            // queued for the main thread.
            ReloadAllGroups(true);
        }

        /**
         * @brief RegisterPreviewEvent method.
         * @details Registers the events used by the preview.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void RegisterPreviewEvent()
        {
            // Raw string keys are routed to the OnChange(string, string) overload and BPI events
            // to OnBPIEvent. The rotation hook exists only when NumOfViews is 5.
            // UnregisterPreviewEvent must check the same conditions, or handlers would stay
            // attached.
            if (Common.IsEdenPreviewSupport)
            {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged("memory/appfw/current_fullscreen_appid", this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged("memory/multiview/entry_point", this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged("memory/multiscreen/topapplist", this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged("memory/eden/source/current_source", this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged("memory/mledmultiview/status", this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged("db/cncontentbrowser/mango_register", this);
                BPIFactory.GetInstance().RegisterEvent(this);
                // The same NumOfViews check guards the removal in UnregisterPreviewEvent, so the
                // += and -= stay paired.
                if (Common.NumOfViews == 5)
                {
                    Singleton<AutoRotationControl>.GetInstance().OnChangeRotationStateDone += OnChangeRotationStateDone;
                }
            }
        }

        /**
         * @brief UnregisterPreviewEvent method.
         * @details Unregisters the events used by the preview.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void UnregisterPreviewEvent()
        {
            if (Common.IsEdenPreviewSupport)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged("memory/appfw/current_fullscreen_appid", this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged("memory/multiview/entry_point", this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged("memory/multiscreen/topapplist", this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged("memory/eden/source/current_source", this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged("memory/mledmultiview/status", this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged("db/cncontentbrowser/mango_register", this);
                BPIFactory.GetInstance().UnregisterEvent(this);
                if (Common.NumOfViews == 5)
                {
                    Singleton<AutoRotationControl>.GetInstance().OnChangeRotationStateDone -= OnChangeRotationStateDone;
                }
            }
        }

        /**
         * @brief UpdateMultiviewPreviewItems method.
         * @details Update preview to current contexts of next multiscreen.
         * @pre none
         * @post none
         * @param none
         * @return none
         */
        private void UpdateMultiviewPreviewItems()
        {
            // The refresh entry point used by retries, BPI events, rotation and key changes. It
            // replays two key handlers with the current values as if they had just changed. The
            // fullscreen branch needs multiview off and the top-app-list branch returns early when
            // multiview is off, so normally only one of them does work.
            FSLogger.Error("[MVP] UpdateMultiviewPreviewItems");
            if (Common.IsEdenPreviewSupport)
            {
                OnChange("memory/appfw/current_fullscreen_appid", Common.CurrentFullscreenAppID);
                string topAppList;
                FSConfigAdapter.GetInstance().GetConfigStr("memory/multiscreen/topapplist", out topAppList);
                OnChange("memory/multiscreen/topapplist", topAppList);
            }
        }

        /**
         * @brief OnChange method
         * @pre none
         * @post none
         * @param key
         * @param changedValue
         * @return none
         */
        public void OnChange(string key, string changedValue)
        {
            FSLogger.Error("[MVP] Key:" + key + " value:" + changedValue);

            // Read once, so every case in the switch sees the same multi-HDMI state.
            bool isMultiHDMIOff = Common.IsMultiHDMIOff;
            switch (key)
            {
                // The source change only refreshes the previews when multi-HDMI and multiview are
                // both off. In that state the fullscreen app ID case rebuilds the data.
                case "memory/eden/source/current_source":
                    if (isMultiHDMIOff && Common.IsMultiViewOff())
                    {
                        UpdateMultiviewPreviewItems();
                    }
                    break;
                case "memory/multiview/entry_point":
                    // DO NOT CARE about multi-view, if current source fullscreen and change entry point
                    if (Common.IsMultiViewOff() && !string.IsNullOrEmpty(changedValue) && !entryPoint.Equals(changedValue.ToLowerInvariant()))
                    {
                        FSLogger.Error("memory/multiview/entry_point is changed. Update Preview");
                        UpdateMultiviewPreviewItems();
                    }
                    break;
                // Maps the fullscreen app ID to the ID the previews should treat as on screen,
                // then handles it on the main thread. Home-in-full (except the Android launcher)
                // and apps without multiview support become org.tizen.tv-viewer, unless
                // Globals.MultiviewSupportedHardcodingAppList contains them.
                case "memory/appfw/current_fullscreen_appid":
                    // HDMI : Monitor fullscreen
                    if (isMultiHDMIOff && Common.IsMultiViewOff() && !string.IsNullOrEmpty(changedValue))
                    {
                        string orgAppID = changedValue;
                        string newAppID;
                        /** Special case for Fullscreen Launcher(s) - best user experience*/
                        if (Common.IsHomeInFull && !"com.quavilor.tv.android-launcher".Equals(changedValue))
                        {
                            newAppID = "org.tizen.tv-viewer";
                        }
                        else
                        {
                            newAppID = changedValue;
                        }

                        /** Handling Physical MV */
                        if (IsNotSupportMVApp(newAppID) && !Globals.MultiviewSupportedHardcodingAppList.Contains(newAppID))
                        {
                            FSLogger.Error("[MVP] Current fullscreen app does not support Multiview. Handle as org.tizen.tv-viewer. value:" + newAppID);
                            newAppID = "org.tizen.tv-viewer";
                        }

                        FSLogger.Error("[MVP] send Event for HandleFullScreenAppIDEvent. value:" + orgAppID + "|" + newAppID);

                        /* After this function has done notify an route event to Multiview plugin,
                         * then a child widget will be created.
                         */
                        FSEventManager.Send(o =>
                        {
                            string changedKey = Common.CurrentFullscreenAppID;
                            // If the fullscreen app changed again before this queued work ran, the
                            // work is dropped and the newer event handles it. The check compares
                            // the unmapped orgAppID, not newAppID. An empty current value does not
                            // cause a skip.
                            if (!string.IsNullOrEmpty(changedKey) && orgAppID != changedKey)
                            {
                                FSLogger.Error("[MVP] memory/appfw/current_fullscreen_appid has been changed: " + orgAppID + "|" + newAppID + " -> " + changedKey + " -> SKIP!");
                                return;
                            }

                            using (BPIFactory.GetInstance().NewBulkOperation())
                            {
                                /** Handling Physical MV during Bulk Mode */
                                if (IsNotSupportMVApp(newAppID) && !Globals.MultiviewSupportedHardcodingAppList.Contains(newAppID))
                                {
                                    FSLogger.Error("[MVP] Current fullscreen app does not support Multiview. Handle as org.tizen.tv-viewer. value:" + newAppID);
                                    newAppID = "org.tizen.tv-viewer";
                                }

                                // While mirroring is connected, the video player is handled as the
                                // mirroring app, which leads to the "Mobile" zone data in
                                // HandleFullScreenAppIDEvent.
                                if (newAppID.Equals("org.tizen.video-player-tv") && Common.IsMirroringConnected)
                                {
                                    FSLogger.Error("[MVP] Current fullscreen app is " + newAppID + " and Mirroring is connected. Handle as org.tizen.ScreenMirroring-app-tv.");
                                    newAppID = "org.tizen.ScreenMirroring-app-tv";
                                }

                                // Any ID that begins with org.tizen.tv-viewer, including longer
                                // variants, becomes the base tv-viewer ID, so the tv-viewer case
                                // applies.
                                if (newAppID.StartsWith("org.tizen.tv-viewer"))
                                {
                                    newAppID = "org.tizen.tv-viewer";
                                }
                                HandleFullScreenAppIDEvent(orgAppID, newAppID);
                                RequestCoordinateGroupTitle();
                            }
                        });
                    }
                    break;
                // Used when multiview is on. The key's JSON already has the top-app-list shape and
                // is passed unchanged. Empty values and "[]" are ignored, and so is the whole case
                // when multiview is off.
                case "memory/multiscreen/topapplist":
                    // HDMI : Monitor fullscreen
                    if (isMultiHDMIOff)
                    {
                        /** Handling Physical MV */
                        if (Common.IsMultiViewOff() || string.IsNullOrEmpty(changedValue) || changedValue.Equals("[]"))
                        {
                            break;
                        }

                        /** Monitor multiview top application change for HDMI */
                        FSLogger.Error("[MVP] send Event for HandleTopAppListEvent. value:" + changedValue);
                        /* After this function has done notify an route event to Multiview plugin,
                        * then a child widget will be created.
                        */
                        FSEventManager.Send(o =>
                        {
                            using (BPIFactory.GetInstance().NewBulkOperation())
                            {
                                HandlePreviewVisibility(changedValue);
                                RequestCoordinateGroupTitle();
                            }
                        });
                    }
                    break;
                // With multi-HDMI on, every layer not listed in
                // Globals.SkipComponentIDsForLayerHide is hidden, and false means the graphic-only
                // layer is hidden too.
                case "memory/mledmultiview/status":
                    if (isMultiHDMIOff)
                    {
                        UpdateMultiviewPreviewItems();
                    }
                    else
                    {
                        HideAllLayers(false);
                    }
                    break;
                // A flip of the provider-pass flag matters because
                // HandleAndroidAppsComponentVisibility hides every Android tile while it is false.
                // The field is updated before the refresh so repeated events with the same value
                // do nothing.
                case "db/cncontentbrowser/mango_register":
                    if (isAndroidServiceProviderPass != Common.IsAndroidServiceProviderPass)
                    {
                        isAndroidServiceProviderPass = Common.IsAndroidServiceProviderPass;
                        UpdateMultiviewPreviewItems();
                    }
                    break;
            }
        }

        /**
         * @brief OnBPIEvent method.
         * @pre none
         * @post none
         * @param e
         * @return none
         */
        public void OnBPIEvent(BPIEvent e)
        {
            // Only the toolbar-updated BPI event triggers a refresh; other BPI events are ignored.
            if (e == BPIEvent.BPI_EVENT_UPDATED_TOOLBAR)
            {
                FSLogger.Error("[MVP] OnBPIEvent");
                UpdateMultiviewPreviewItems();
            }
        }


        /**
         * @brief OnChangeRotationStateDone method
         * @pre none
         * @post none
         * @param e
         * @return none
         */
        public void OnChangeRotationStateDone(bool rotateSuccess)
        {
            // Attached only when NumOfViews is 5. Refreshes only after a successful rotation that
            // ends in landscape with multiview on. Failed rotations and portrait results leave the
            // previews unchanged.
            if (!rotateSuccess)
            {
                return;
            }
            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Landscape && !Common.IsMultiViewOff())
            {
                FSLogger.Error("[MVP] P->L");
                UpdateMultiviewPreviewItems();
            }
        }

        /**
         * @brief HandleFullScreenAppIDEvent method
         * @pre none
         * @post none
         * @param originValue
         * @param changedValue
         * @return none
         */
        private void HandleFullScreenAppIDEvent(string originValue, string changedValue)
        {
            // Turns the mapped fullscreen app ID into one-entry top-app-list data and applies it.
            // The multiscreen app itself changes no visibility. tv-viewer, EPG and schedule
            // manager share the tv-viewer data built after the switch. Every path ends in the
            // minimum-resource handling with both the original and the mapped ID.
            FSLogger.Error("[MVP] HandleFullScreenAppIDEvent value:" + changedValue);
            bool showTVViewer = false;
            switch (changedValue)
            {
                case "com.quavilor.tv.multiscreen":
                    break;
                case "org.tizen.tv-viewer":
                case "org.tizen.epg":
                case "org.tizen.schedule-manager":
                    showTVViewer = true;
                    break;
                case "com.quavilor.tv.UsbCameraApp":
                    // SourceType "USBCAM" matches what GetCurrentTileSourceType returns for USB
                    // camera tiles, so that source tile hides. The quoted "USBCAM" also hides the
                    // "s/usbcam.tile" tile in HandleAdditionalComponentVisibility.
                    string usbCameraData = FullScreenAppData("com.quavilor.tv.UsbCameraApp", string.Empty, "USBCAM");
                    FSLogger.Error("[MVP] HandleFullScreenAppIDEvent usbCameraData:" + usbCameraData);
                    HandlePreviewVisibility(usbCameraData);
                    break;
                case "com.quavilor.tv.digitalbutler-app":
                    string digitalButlerData = FullScreenAppData("com.quavilor.tv.digitalbutler-app", string.Empty, "com.quavilor.tv.digitalbutler-app");
                    FSLogger.Error("[MVP] HandleFullScreenAppIDEvent digitalButlerData:" + digitalButlerData);
                    HandlePreviewVisibility(digitalButlerData);
                    break;
                case "com.quavilor.tv.cobalt-yt":
                    string youtubeData = FullScreenAppData("com.quavilor.tv.cobalt-yt", "111299001912", string.Empty);
                    FSLogger.Error("[MVP] HandleFullScreenAppIDEvent youtubeData:" + youtubeData);
                    HandlePreviewVisibility(youtubeData);
                    break;
                case "com.quavilor.tv.cobalt-yttv":
                    string youtubeTvData = FullScreenAppData("com.quavilor.tv.cobalt-yttv", "3201707014489", string.Empty);
                    FSLogger.Error("[MVP] HandleFullScreenAppIDEvent youtubeTvData:" + youtubeTvData);
                    HandlePreviewVisibility(youtubeTvData);
                    break;
                case "org.tizen.ScreenMirroring-app-tv":
                case "com.quavilor.tv.airplay-app-2":
                    // The zone content type "Mobile" makes ParseTopAppList count the entry as
                    // video and makes HandleAdditionalComponentVisibility hide the
                    // "s/mvmobile.tile" tile, whose match value is "Mobile".
                    string mirroringData = FullScreenAppData(changedValue, changedValue, string.Empty, "Mobile");
                    FSLogger.Error("[MVP] HandleFullScreenAppIDEvent mirroringData:" + mirroringData);
                    HandlePreviewVisibility(mirroringData);
                    break;
                case "com.quavilor.tv.android-launcher":
                    string androidAppId = AppContext.GetCurrentAndroidApplicationId();
                    // With no current Android app ID, the lookup uses the launcher ID instead. The
                    // store ID falls back to the launcher ID when nothing is found.
                    DownloadableApp currentApp = FSWebApp.GetAppInfoByStoreIdOrAppId(androidAppId == string.Empty ? changedValue : androidAppId);
                    string sourceType = ConfigManager.IsMultiviewSupportAndroidApp(androidAppId) ? string.Empty : SourceHandler.GetCurrentSourceType();
                    /** New concept for uhd resource */
                    string androidData = FullScreenAppData(changedValue, currentApp?.StoreId ?? changedValue,
                        sourceType);
                    FSLogger.Error("[MVP] HandleFullScreenAppIDEvent androidAppId:" + androidAppId);
                    // For the dummy launcher, the apps layer is left untouched and only the other
                    // layers are updated.
                    if (androidAppId.Contains("com.quavilor.tv.dummylauncher"))
                    {
                        HandlePreviewVisibilityExceptAppsPreview(androidData);
                    }
                    else
                    {
                        HandlePreviewVisibility(androidData);
                    }
                    break;
                default:
                    // Any other app uses its store ID, or its app ID as a fallback, with no source
                    // type, so only tiles keyed by those IDs hide. An empty ID is only logged.
                    if (!string.IsNullOrEmpty(changedValue))
                    {
                        DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(changedValue);
                        string applicationData = FullScreenAppData(changedValue, app?.StoreId ?? changedValue, string.Empty);
                        FSLogger.Error("[MVP] HandleFullScreenAppIDEvent applicationData:" + applicationData);
                        HandlePreviewVisibility(applicationData);
                    }
                    else
                    {
                        FSLogger.Error("[MVP] HandleFullScreenAppIDEvent app is null for :" + changedValue);
                    }
                    break;
            }

            if (showTVViewer)
            {
                // Source "TV" gives AppId org.tizen.tv-viewer with SourceType "TV". Any other
                // source keeps its own type under the sub1 app ID when IsTvHdmiSeparationSupport
                // is on, which matches the non-RF live-TV layer in
                // HandlePreviewTVContentsVisibility.
                string currentSource = SourceHandler.GetCurrentSourceType();
                string tvViewerData = string.Empty;
                if (currentSource == "TV")
                {
                    tvViewerData = FullScreenAppData("org.tizen.tv-viewer", string.Empty, "TV");
                }
                else
                {
                    string appID = Common.IsTvHdmiSeparationSupport ? Globals.TVVIEWER_SUB1_APP_ID :
                        "org.tizen.tv-viewer";
                    tvViewerData = FullScreenAppData(appID, string.Empty, currentSource);
                }

                FSLogger.Error("[MVP] HandleFullScreenAppIDEvent tvViewerData:" + tvViewerData);
                HandlePreviewVisibility(tvViewerData);
            }
            // Runs for every case above, including the multiscreen app itself.
            HandleMinResourceVisibility(originValue, changedValue);
        }

        /// <summary>
        /// On the two-screen-left model only the changed ID matters. Elsewhere, UHD-resource tiles
        /// are hidden if either the changed ID or a different original ID needs the UHD check. When
        /// the two are equal, the second check is skipped so the same pass does not run twice.
        /// </summary>
        private void HandleMinResourceVisibility(string originValue, string changedValue)
        {
            FSLogger.Error("[MVP] HandleMinResourceVisibility origin : " + originValue + ", changed : " + changedValue);

            if (Common.MV4KSupportPosition == Common.MV4KScreenPosition.TWOSCREEN_LEFT)
            {
                HandlePreviewMinResourceVisibilityOnTwoScreenLeftModel(changedValue);
            }
            else
            {
                if (MinResourceManager.IsNeedToCheckUHDResource(changedValue))
                {
                    FSLogger.Error("[MVP] Need to check changed value UHD resource case.");
                    HandlePreviewMinResourceVisibility();
                }

                if (originValue == changedValue)
                {
                    return;
                }

                if (MinResourceManager.IsNeedToCheckUHDResource(originValue))
                {
                    FSLogger.Error("[MVP] Need to check origin value UHD resource case.");
                    HandlePreviewMinResourceVisibility();
                }
            }
        }


        /// <summary>
        /// Only "s/multiscreen.apps.layer" layers are considered, and only tiles whose instance ID
        /// needs the UHD resource. Those tiles are shown when the changed ID is in
        /// Globals.MobileAppList and hidden otherwise. UpdateItem runs only when the visibility
        /// actually flips. With no children, the retry timer is started instead.
        /// </summary>
        private void HandlePreviewMinResourceVisibilityOnTwoScreenLeftModel(string changedValue)
        {
            FSLogger.Info("[MVP] HandlePreviewMinResourceVisibilityOnTwoScreenLeftModel changedValue:[" + changedValue + "]");
            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                StartTimer();
                return;
            }

            StopTimer();
            bool isMobileApp = Globals.MobileAppList.Contains(changedValue);
            FSLogger.Info($"[MVP] isMobileApp:[{isMobileApp}]");


            foreach (Component layer in children)
            {
                FSLogger.Info("[MVP] layer:[" + layer.ID + "]");
                if (layer.ClassID != "s/multiscreen.apps.layer")
                {
                    continue;
                }

                FSLogger.Info("[MVP] layer:[" + layer.ID + "]");
                List<Component> tiles = layer.ChildAll();
                if (tiles == null || tiles.Count == 0)
                {
                    FSLogger.Error("[MVP] [" + layer.ID + "] Preview Apps Tiles is null or empty!!!");
                    layer.Visible = false;
                    continue;
                }

                foreach (Component tile in tiles)
                {
                    FSLogger.Info("[MVP] tile:[" + tile.InstanceID + "]");
                    /* Hide MinResource tile if APP is not UHD MinResource */
                    if (isMobileApp == false && MinResourceManager.IsAppNeedUHDResourceByInstanceId(tile.InstanceID) == true)
                    {
                        bool prevVisible = tile.Visible;
                        tile.Visible = false;
                        FSLogger.Error($"[MVP] [{tile.InstanceID}] Visible Changed({prevVisible}) -> {tile.Visible}");
                        if (prevVisible == true)
                        {
                            tile.UpdateItem();
                        }
                    }
                    /* Show MinResource tile if APP is UHD MinResource */
                    else if (isMobileApp == true && MinResourceManager.IsAppNeedUHDResourceByInstanceId(tile.InstanceID) == true)
                    {
                        bool prevVisible = tile.Visible;
                        tile.Visible = true;
                        FSLogger.Error($"[MVP] [{tile.InstanceID}] Visible Changed({prevVisible}) -> {tile.Visible}");
                        if (prevVisible == false)
                        {
                            tile.UpdateItem();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Builds data in the same shape as the top-app-list key:
        /// {"state":"","topapplist":[{"ScreenPosition":"","AppId":a,"StoreId":s,"SourceType":t,"ZoneContentType":z}]}.
        /// The empty state never contains "ULTRAWIDE". On any exception an empty string is
        /// returned, which no quoted match can hit.
        /// </summary>
        private string FullScreenAppData(string appId, string storeId, string sourceType, string zoneContentType = "")
        {
            try
            {
                JArray array = new JArray();
                JObject jObject = new JObject
                {
                    { "ScreenPosition", string.Empty },
                    { "AppId", appId },
                    { "StoreId", storeId },
                    { "SourceType",  sourceType},
                    { "ZoneContentType",  zoneContentType}
                };
                array.Add(jObject);
                JObject root = new JObject
                {
                    { "state", string.Empty },
                    { "topapplist", array }
                };
                return JsonConvert.SerializeObject(root);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Exception: " + e.Message);
                return string.Empty;
            }
        }

        /**
         * @brief HandlePreviewVisibility method.
         * @pre none
         * @post none
         * @param changedValue
         * @return none
         */
        private void HandlePreviewVisibility(string changedValue)
        {
            // Null becomes empty so the Contains calls in the handlers below cannot throw. Without
            // children it starts or continues the retry timer and stops. Otherwise StopTimer
            // resets the retry budget, each layer is handled by class ID, and the overall layer
            // visibility is decided last.
            FSLogger.Error("[MVP] HandlePreviewVisibility changedValue:[" + changedValue + "]");
            if (changedValue == null)
            {
                changedValue = string.Empty;
            }

            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                StartTimer();
                return;
            }

            StopTimer();
            foreach (Component layer in children)
            {
                /** Check classID and handle visibles of Layer */
                switch (layer.ClassID)
                {
                    case "s/multiscreen.apps.layer":
                        HandlePreviewAppsVisibility(changedValue, layer);
                        break;
                    case "s/source.layer":
                        HandlePreviewSourceVisibility(changedValue, layer);
                        break;
                    // Both live-TV channel layer classes use the same handler, which picks the app
                    // ID to match by layer class and instance ID.
                    case "s/livetv.ch_layer.pdb_tvplus":
                    case "s/livetv.ch_layer.pdb_livetv":
                        HandlePreviewTVContentsVisibility(changedValue, layer);
                        break;
                    case "s/multiscreen.contents.layer":
                        HandlePreviewContentsVisibility(changedValue, layer);
                        break;
                    default:
                        break;
                }
            }
            // Runs after the per-tile pass, so a whole layer can still be hidden by the count of
            // top apps even if some of its tiles were just shown.
            HandleLayerVisibility(changedValue);
        }

        /// <summary>
        /// Same as HandlePreviewVisibility except that "s/multiscreen.apps.layer" is skipped, so
        /// app tiles keep their current visibility. Used for the dummy Android launcher.
        /// </summary>
        private void HandlePreviewVisibilityExceptAppsPreview(string changedValue)
        {
            FSLogger.Error("[MVP] HandlePreviewVisibilityExceptAppsPreview changedValue:[" + changedValue + "]");
            if (changedValue == null)
            {
                changedValue = string.Empty;
            }

            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                StartTimer();
                return;
            }

            StopTimer();
            foreach (Component layer in children)
            {
                /** Check classID and handle visibles of Layer */
                switch (layer.ClassID)
                {
                    case "s/source.layer":
                        HandlePreviewSourceVisibility(changedValue, layer);
                        break;
                    case "s/livetv.ch_layer.pdb_tvplus":
                    case "s/livetv.ch_layer.pdb_livetv":
                        HandlePreviewTVContentsVisibility(changedValue, layer);
                        break;
                    case "s/multiscreen.contents.layer":
                        HandlePreviewContentsVisibility(changedValue, layer);
                        break;
                    default:
                        break;
                }
            }
            HandleLayerVisibility(changedValue);
        }

        /**
         * @brief HandleLayerVisibility method
         * @description Determine the visibility of the layers by the number of top applications
         * @pre none
         * @post none
         * @param changedValue
         * @return none
         */
        private void HandleLayerVisibility(string changedValue)
        {
            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                return;
            }

            // Parse failure leaves every layer as it is. With multiview off the parse reports 0
            // entries, so the default branch shows the source and apps layers.
            if (!ParseTopAppList(changedValue, out var topAppList, out var totalCount, out var videoCount, out var state))
            {
                return;
            }

            // Examples: 5 entries hide all layers. 4 entries hide all only when all 4 are video,
            // so 3 video plus 1 graphic app shows them. 3 entries hide in portrait or an
            // "ULTRAWIDE" state. 2 entries hide only when NumOfViews is 2. Every other count shows
            // the source and apps layers.
            switch (totalCount)
            {
                case 5:
                    FSLogger.Error("[MVP] Layers Visibls set false");
                    HideAllLayers();
                    break;
                case 4:
                    if (totalCount == videoCount)
                    {
                        HideAllLayers();
                    }
                    else
                    {
                        ShowSourceAppsLayer();
                    }
                    break;
                case 3:
                    if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
                    {
                        HideAllLayers();
                    }
                    else if (state.Contains("ULTRAWIDE"))
                    {
                        /** Ultrawide case - Pixel size is limited */
                        HideAllLayers();
                    }
                    else
                    {
                        ShowSourceAppsLayer();
                    }
                    break;
                case 2:
                    if (Common.NumOfViews == 2)
                    {
                        HideAllLayers();
                    }
                    else
                    {
                        ShowSourceAppsLayer();
                    }
                    break;
                default:
                    FSLogger.Error("[MVP] Apps and Source layer Visible set true");
                    ShowSourceAppsLayer();
                    break;
            }
        }

        /**
         * @brief HideAllLayers method
         * @description Hide all layers of MVP
         * @pre none
         * @post none
         * @param exceptGraphic
         * @return none
         */
        private void HideAllLayers(bool exceptGraphic = false)
        {
            // Layers listed in Globals.SkipComponentIDsForLayerHide are never touched. When
            // exceptGraphic is true, the graphic-only layer is also kept. Every other layer is
            // hidden and gets UpdateItem, even if it was already hidden.
            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                return;
            }

            foreach (Component child in children)
            {
                if (!Globals.SkipComponentIDsForLayerHide.Contains(child.ClassID))
                {
                    if (child.InstanceID == Globals.META_MULTIVIEW_GRAPHIC_ONLY_LAYER && exceptGraphic)
                    {
                        continue;
                    }
                    FSLogger.Info("[MVP] ----" + child.ClassID + " ---> visible false");
                    child.Visible = false;
                    child.UpdateItem();
                }
            }

        }

        /**
         * @brief ShowSourceAppsLayer method.
         * @description Show Source And Apps Layer
         * @pre none
         * @post none
         * @param hideMobile
         * @return none
         */
        private void ShowSourceAppsLayer(bool hideMobile = false)
        {
            // Only the source and apps layers are shown, and each gets UpdateItem. With
            // hideMobile, visible mobile tiles inside the apps layer are also hidden.
            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                return;
            }

            foreach (Component child in children)
            {
                if (child.ClassID == "s/source.layer" || child.ClassID == "s/multiscreen.apps.layer")
                {
                    FSLogger.Info("[MVP] ----" + child.ClassID + " ---> visible true");
                    child.Visible = true;
                    child.UpdateItem();

                    /** hide mobile when it is dual view and multiencoding */
                    if (child.ClassID == "s/multiscreen.apps.layer" && hideMobile)
                    {
                        List<Component> apps = child.ChildAll();
                        apps?.ForEach(tile =>
                        {
                            if (tile.ClassID != null && tile.ClassID.Equals("s/mvmobile.tile") && tile.Visible)
                            {
                                FSLogger.Error("[MVP] Hide Mobile!!!!!!");
                                tile.Visible = false;
                                tile.UpdateItem();
                            }
                        });
                    }
                }
            }
        }

        /**
         * @brief HandlePreviewAppsVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param layer
         * @return none
         */
        private void HandlePreviewAppsVisibility(string changedValue, Component layer)
        {
            // An empty apps layer is hidden as a whole. Mobile and USB camera tiles go through the
            // count-aware check. Android app tiles use the provider and top-list rules. All other
            // tiles are hidden when their instance ID appears quoted in the data.
            FSLogger.Info("HandlePreviewAppsVisibility changedValue:[" + changedValue + "]");
            List<Component> tiles = layer.ChildAll();
            if (tiles == null || tiles.Count == 0)
            {
                FSLogger.Error("[MVP] [" + layer.ID + "] Preview Apps Tiles is null or empty!!!");
                layer.Visible = false;
                return;
            }

            foreach (Component tile in tiles)
            {
                switch (tile.ClassID)
                {
                    /** Check children classID and handle visibles of Component */
                    case "s/mvmobile.tile":
                        HandleAdditionalComponentVisibility(changedValue, tile, "Mobile");
                        break;
                    case "s/usbcam.tile":
                        HandleAdditionalComponentVisibility(changedValue, tile, "USBCAM");
                        break;
                    default:
                        // The tile instance ID is used both as the lookup key for the app info
                        // and, in the else branch below, as the quoted value to match.
                        DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(tile.InstanceID);
                        /** Handling Android App Case */
                        if (app?.AppType == DownloadableApp.AppsType.ANDROID_APP)
                        {
                            FSLogger.Error("[MVP] [" + tile.InstanceID + "] is android app.");
                            /** Because UHD MinResource doesn't show in Two Screen-Left Model.
                             * Android APP doesn't need to update visible at here.
                             * Android APP Visible will be handled by MinResource.
                             */
                            if (Common.MV4KSupportPosition == Common.MV4KScreenPosition.TWOSCREEN_LEFT)
                            {
                                FSLogger.Error("[MVP] Skip to update Visibility in this step. It will be handle by MinResource");
                                // This break leaves the switch for this tile only; the loop
                                // continues with the next tile.
                                break;
                            }
                            HandleAndroidAppsComponentVisibility(changedValue, tile, tile.InstanceID);
                        }
                        else
                        {
                            HandleComponentVisibility(changedValue, tile, tile.InstanceID);
                        }
                        break;
                }
            }
        }

        /**
         * @brief HandlePreviewTVContentsVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param layer
         * @return none
         */
        private void HandlePreviewTVContentsVisibility(string changedValue, Component layer)
        {
            // With IsTvHdmiSeparationSupport, a live-TV layer whose instance ID contains "RF"
            // follows org.tizen.tv-viewer, other live-TV layers follow the sub1 app, and the
            // "tvplus" layer follows org.tizen.tv-viewer. Without it, every channel layer follows
            // org.tizen.tv-viewer.
            if (Common.IsTvHdmiSeparationSupport)
            {
                switch (layer.ClassID)
                {
                    case "s/livetv.ch_layer.pdb_livetv":
                        FSLogger.Error("[MVP] layer.InstanceID:" + layer.InstanceID + "!!!");
                        if (layer.InstanceID.Contains("RF"))
                        {
                            HandleComponentVisibility(changedValue, layer, "org.tizen.tv-viewer");
                        }
                        else
                        {
                            HandleComponentVisibility(changedValue, layer, Globals.TVVIEWER_SUB1_APP_ID);
                        }
                        break;
                    case "s/livetv.ch_layer.pdb_tvplus":
                        HandleComponentVisibility(changedValue, layer, "org.tizen.tv-viewer");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                HandleComponentVisibility(changedValue, layer, "org.tizen.tv-viewer");
            }
        }

        /**
         * @brief HandlePreviewContentsVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param layer
         * @return none
         */
        private void HandlePreviewContentsVisibility(string changedValue, Component layer)
        {
            // An empty contents layer is hidden. The graphic-only layer is matched by the IDs of
            // its tiles, and any other contents layer by its own instance ID.
            List<Component> tiles = layer.ChildAll();
            if (tiles == null || tiles.Count == 0)
            {
                FSLogger.Error("[MVP] [" + layer.ID + "] Preview Contents Tiles is null or empty!!!");
                layer.Visible = false;
                return;
            }

            if (layer.InstanceID.Equals(Globals.META_MULTIVIEW_GRAPHIC_ONLY_LAYER))
            {
                HandleGraphicLayerVisibility(changedValue, layer);
            }
            else
            {
                /** Check children classID and handle visibles of Component */
                HandleComponentVisibility(changedValue, layer, layer.InstanceID);
            }
        }

        /**
         * @brief HandleComponentVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param component
         * @param containValue
         * @return none
         */
        private void HandleComponentVisibility(string changedValue, Component component, string containValue)
        {
            // Despite its name, prevVisible ends up true only when visibility flips, so UpdateItem
            // runs only for a real change. With data containing "\"org.tizen.tv-viewer\"", a
            // visible component is hidden, the flag is true, and it redraws. The quotes force a
            // whole JSON string value to match, in any of the entry's fields.
            bool prevVisible = false;
            if (changedValue.Contains("\"" + containValue + "\""))
            {
                prevVisible = component.Visible;
                component.Visible = false;
            }
            else
            {
                prevVisible = !component.Visible;
                component.Visible = true;
            }

            FSLogger.Error($"[MVP] [{containValue}] Visible Changed({prevVisible}) -> {component.Visible}");
            if (prevVisible == true)
            {
                component.UpdateItem();
            }
        }

        /**
         * @brief HandleAndroidAppsComponentVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param component
         * @param containValue
         * @return none
         */
        private void HandleAndroidAppsComponentVisibility(string changedValue, Component component, string containValue)
        {
            // Same flip-only redraw as HandleComponentVisibility. The tile is hidden when it is
            // listed, when the Android service provider does not pass, or when the top list
            // already holds a multiview-capable Android app. Otherwise it is shown.
            bool prevVisible = false;
            if (changedValue.Contains("\"" + containValue + "\""))
            {
                prevVisible = component.Visible;
                component.Visible = false;
            }
            else if (Common.IsAndroidServiceProviderPass == false)
            {
                /** Don't show android apps on preview when the android service provider does not pass */
                prevVisible = component.Visible;
                component.Visible = false;
            }
            else
            {
                /** When Android App is on topapplist, monitor the androidAppId. 
                No need to update tile if android appID is multiview supported app.*/
                string androidAppID;
                if (TryGetAndroidAppIDOnTopAppList(changedValue, out androidAppID) == true
                    && ConfigManager.IsMultiviewSupportAndroidApp(androidAppID))
                {
                    prevVisible = component.Visible;
                    component.Visible = false;
                }
                else
                {
                    prevVisible = !component.Visible;
                    component.Visible = true;
                }
            }

            FSLogger.Error($"[MVP] [{containValue}] Visible Changed({prevVisible}) -> {component.Visible}");
            if (prevVisible == true)
            {
                component.UpdateItem();
            }
        }

        /// <summary>
        /// Returns the first Android app found in the top app list. A launcher entry is resolved to
        /// the Android app currently running. Empty input or a parse failure gives an empty list
        /// and a false result.
        /// </summary>
        private bool TryGetAndroidAppIDOnTopAppList(string changedValue, out string androidAppID)
        {
            List<string> topAppIDList = GetTopAppIDList(changedValue);
            foreach (string appID in topAppIDList)
            {
                string currentAppID = "com.quavilor.tv.android-launcher".Equals(appID) ?
                    AppContext.GetCurrentAndroidApplicationId() : appID;
                DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(currentAppID);

                if (app?.AppType == DownloadableApp.AppsType.ANDROID_APP)
                {
                    FSLogger.Error("This is android app");
                    androidAppID = currentAppID;
                    return true;
                }
            }

            androidAppID = string.Empty;
            return false;
        }

        /**
         * @brief HandleAdditionalComponent method
         * @pre none
         * @post none
         * @param changedValue
         * @param component
         * @param containValue
         * @return none
         */
        private void HandleAdditionalComponentVisibility(string changedValue, Component component, string containValue)
        {
            /** Monitor multiview top application change */
            if (!ParseTopAppList(changedValue, out var topAppList, out var totalCount, out var videoCount, out var state))
            {
                return;
            }

            // Four or more video entries hide the tile whatever the data says. Below that, the
            // tile is hidden only when its match value, such as "Mobile" in ZoneContentType or
            // "USBCAM" in SourceType, appears quoted. With multiview off the parse reports 0 video
            // entries, so only the quoted match decides.
            bool prevVisible = false;
            if (videoCount >= 4)
            {
                if (component.Visible == true)
                {
                    prevVisible = true;
                    component.Visible = false;
                }
            }
            else
            {
                if (changedValue.Contains("\"" + containValue + "\""))
                {
                    prevVisible = component.Visible;
                    component.Visible = false;
                }
                else
                {
                    prevVisible = !component.Visible;
                    component.Visible = true;
                }
            }

            FSLogger.Error($"[MVP] [{containValue}] Visible Changed({prevVisible}) -> {component.Visible}");
            if (prevVisible == true)
            {
                component.UpdateItem();
            }
        }

        /**
         * @brief HandleGraphicLayerVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param component
         */
        private void HandleGraphicLayerVisibility(string changedValue, Component component)
        {
            List<Component> tiles = component.ChildAll();
            bool containsCase = false;
            bool prevVisible = false;
            if (tiles == null || tiles.Count == 0)
            {
                FSLogger.Error("[MVP] GraphicLayer Tiles is null or empty!!!");
                component.Visible = false;
                return;
            }

            // The loop does not break, but the result is the same: the layer hides if any tile's
            // instance ID appears quoted and shows otherwise.
            foreach (Component tile in tiles)
            {
                if (changedValue.Contains("\"" + tile.InstanceID + "\""))
                {
                    containsCase = true;
                }
            }

            if (containsCase)
            {
                prevVisible = component.Visible;
                component.Visible = false;
            }
            else
            {
                prevVisible = !component.Visible;
                component.Visible = true;
            }

            FSLogger.Error($"[MVP] [{component.InstanceID}] Visible Changed({prevVisible}) -> {component.Visible}");
            if (prevVisible == true)
            {
                component.UpdateItem();
            }
        }

        /**
         * @brief HandlePreviewSourceVisibility method
         * @pre none
         * @post none
         * @param changedValue
         * @param layer
         * @return none
         */
        private void HandlePreviewSourceVisibility(string changedValue, Component layer)
        {
            // An empty source layer is hidden. The retry timer starts only while RetryForSource
            // holds, that is, early after construction. Each tile is hidden when its service is
            // unavailable, when its source type is already in the top app list, or when it is in
            // the same group. Otherwise it is shown.
            List<Component> tiles = layer.ChildAll();
            if (tiles == null || tiles.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewSource Tiles is null or empty!!!");
                layer.Visible = false;
                if (RetryForSource)
                {
                    StartTimer();
                }
                return;
            }

            bool mvOff = Common.IsMultiViewOff();
            foreach (Component tile in tiles)
            {
                // Each tile is checked inside its own try block, so an exception only skips that
                // tile and the rest still update.
                try
                {
                    /** Check children classID and viewType of source and handle visibles of Component */
                    string sourceType = GetCurrentTileSourceType(tile.InstanceID);
                    bool prevVisible = false;

                    if (!IsVirtualServiceAvailable(tile.InstanceID) || !IsTVSouceAvailable(tile.InstanceID))
                    {
                        prevVisible = tile.Visible;
                        tile.Visible = false;
                    }
                    else
                    {
                        // The top-app-list JSON is parsed again for every tile. An "ULTRAWIDE"
                        // anywhere in the data turns off the PBP rules in
                        // IsSameGroupWithCurrentSource.
                        List<string> topAppSourceTypeList = GetSourceTypeList(changedValue);
                        bool skipPBP = changedValue.Contains("ULTRAWIDE");
                        if (IsSameSourceWithCurrentSource(sourceType, topAppSourceTypeList) ||
                            IsSameGroupWithCurrentSource(sourceType, topAppSourceTypeList, mvOff, skipPBP))
                        {
                            prevVisible = tile.Visible;
                            tile.Visible = false;
                        }
                        else
                        {
                            prevVisible = !tile.Visible;
                            tile.Visible = true;
                        }
                    }

                    FSLogger.Error($"[MVP] [{tile.InstanceID}|{sourceType}] Visible Changed({prevVisible}) -> {tile.Visible}");
                    if (prevVisible == true)
                    {
                        tile.UpdateItem();
                    }
                }
                catch
                {
                    FSLogger.Error("[MVP] OnChange Exception!!!");
                    continue;
                }
            }
        }

        /**
         * @brief HandlePreviewMinResourceVisibility method
         * @pre none
         * @post none
         * @return none
         */
        private void HandlePreviewMinResourceVisibility()
        {
            // Only hides tiles: in every layer, any tile whose instance ID needs the UHD resource
            // is made invisible, with UpdateItem on a real change. Empty layers are hidden, and no
            // children at all restarts the retry timer.
            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.Error("[MVP] PreviewLayers is null or empty!!!");
                StartTimer();
                return;
            }

            StopTimer();
            foreach (Component layer in children)
            {
                List<Component> tiles = layer.ChildAll();
                if (tiles == null || tiles.Count == 0)
                {
                    FSLogger.Error("[MVP] [" + layer.ID + "] Preview Apps Tiles is null or empty!!!");
                    layer.Visible = false;
                    continue;
                }

                foreach (Component tile in tiles)
                {
                    /* Hide MinResource tile if APP is not UHD MinResource */
                    if (MinResourceManager.IsAppNeedUHDResourceByInstanceId(tile.InstanceID) == true)
                    {
                        bool prevVisible = tile.Visible;
                        tile.Visible = false;
                        FSLogger.Error($"[MVP] [{tile.InstanceID}] Visible Changed({prevVisible}) -> {tile.Visible}");
                        if (prevVisible == true)
                        {
                            tile.UpdateItem();
                        }
                    }
                }
            }
        }

        /**
         * @brief IsSameSourceWithCurrentSource method description.
         * @pre none
         * @post none
         * @param sourceType
         * @param topAppSourceTypeList
         * @return Whether is same source with current source
         */
        private bool IsSameSourceWithCurrentSource(string sourceType, List<string> topAppSourceTypeList)
        {
            // An empty list never matches. Otherwise the tile's source type must equal one entry
            // exactly, so "HDMI1" does not match "HDMI2".
            return topAppSourceTypeList.Count == 0 ? false :
                topAppSourceTypeList.Contains(sourceType);
        }

        /**
         * @brief IsSameGroupWithCurrentSource method
         * @pre none
         * @post none
         * @param sourceType
         * @param topAppSourceTypeList
         * @param mvOff
         * @param skipPBP
         * @return none
         */
        private bool IsSameGroupWithCurrentSource(string sourceType, List<string> topAppSourceTypeList, bool mvOff, bool skipPBP)
        {
            // The starting answer is the tv-viewer group check. PBP-capable devices (unless
            // skipPBP is set) replace it by PBP status. Otherwise models with more than one
            // simultaneous HDMI and TV/HDMI separation use HDMI capacity for HDMI-type tiles.
            // status stays at its default when the PBP branch is skipped and is only logged.
            MVMultiHDMIConstants.PBPStatus status = default(MVMultiHDMIConstants.PBPStatus);
            bool isSameGroup = Common.IsTvHdmiSeparationSupport ?
                IsTvViewerSub1SourceType(topAppSourceTypeList, sourceType) : IsTvViewerSourceType(topAppSourceTypeList, sourceType);

            if (MVMultiHDMIManager.IsDevicePBPSupport() && !skipPBP)
            {
                status = Singleton<MVMultiHDMIManager>.GetInstance().GetPBPStatus();
                switch (status)
                {
                    // A true result hides the tile. OFF: TV is never grouped and other sources are
                    // grouped unless they are PBP sources. ON: non-PBP sources are grouped.
                    // ON_PENDING: PBP sources are grouped. OFF_PENDING and any other status keep
                    // the starting value, except for the multiview-off case below.
                    case MVMultiHDMIConstants.PBPStatus.OFF:
                        /** Exclude if no more source exist
                         * Multiple Devices - TV on Right/HDMI on Left
                         * Single Devices - TV on sub Window */
                        isSameGroup = sourceType.Equals("TV") ? false :
                        !Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType);
                        break;
                    case MVMultiHDMIConstants.PBPStatus.ON:
                        /** Exclude if allowed pbp source */
                        isSameGroup = !Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType);
                        break;
                    case MVMultiHDMIConstants.PBPStatus.ON_PENDING:
                        isSameGroup = Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType);
                        break;
                    case MVMultiHDMIConstants.PBPStatus.OFF_PENDING:
                    default:
                        /** Multiview OFF case, top app list and source type not same
                         * 1. Left Hm, At once change right to TV, Left will be HDMI but top app list first index still TV, right TV
                         * the Left HDMI should hide because it is not same type
                         * 2. Right HDMI  Same rule.
                         */
                        if (mvOff && topAppSourceTypeList.FirstOrDefault() != sourceType &&
                            Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(topAppSourceTypeList.FirstOrDefault()) &&
                            Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType))
                        {
                            isSameGroup = false;
                        }
                        break;
                }
            }
            else if (SOSConfig.NumOfSimultaneousSupportedHDMI > 1 && Common.IsTvHdmiSeparationSupport &&
                Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(sourceType))
            {
                // Counts the top-list sources that the multi-HDMI manager accepts. Example with
                // capacity 2 and top list [HDMI1]: the count is 1, which is neither 0 nor full.
                // Outside portrait, tile HDMI2 is not in the list and shows, while HDMI1 hides.
                int inputCount = topAppSourceTypeList.Where(source =>
                    Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(source.ToString().ToUpperInvariant())).Count();
                /** No more multi hdmi support source so true - show */
                if (inputCount == 0)
                {
                    isSameGroup = false;
                    FSLogger.Debug("show:" + sourceType);
                }
                /** Be sure value not overflow */
                else if (inputCount == SOSConfig.NumOfSimultaneousSupportedHDMI)
                {
                    isSameGroup = true;
                    FSLogger.Debug("exclude:" + sourceType);
                }
                /** Portrait Mode not support multi HDMI */
                else if (IsMultiHDMINotSupportCase())
                {
                    isSameGroup = true;
                    FSLogger.Debug("not support multi HDMI case because portrait mode. " + sourceType);
                }
                /** If TopList exist the targeted sourceType return it */
                else
                {
                    isSameGroup = topAppSourceTypeList.Any(source => source == sourceType);
                    FSLogger.Debug($"exclude({!isSameGroup}):{sourceType}");
                }
            }

            FSLogger.Error($"[MVP] {sourceType} : [SameGroup:{isSameGroup}|PBPStatus:{status}|SKIP:{skipPBP}]");
            return isSameGroup;
        }

        private bool IsMultiHDMINotSupportCase()
        {
            // True only for a smart monitor that is not a game screen monitor and is in portrait,
            // where multi-HDMI is not offered.
            return Common.IsSmartMonitorSupport && !Common.IsGameScreenMonitor &&
                Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait;
        }

        /// <summary>
        /// Only the "TVPLUS" tile can be unavailable: never with two views, and not when the
        /// NUM_OF_ADD_VIEW_AVAILABLE config value reads 0. Every other ID is available.
        /// </summary>
        private bool IsVirtualServiceAvailable(string tileInstansID)
        {
            if (tileInstansID == "TVPLUS")
            {
                if (Common.NumOfViews == 2)
                {
                    FSLogger.Info("[MVP] doesn't support TV+ on AddView");
                    return false;
                }

                int isVirtualServiceAvailableProcessRunning;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NUM_OF_ADD_VIEW_AVAILABLE,
                    out isVirtualServiceAvailableProcessRunning);
                if (isVirtualServiceAvailableProcessRunning == 0)
                {
                    FSLogger.Error("[MVP] Virtual Service is not available!!!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the "TV" tile can be unavailable: never with two views, and not when the RF channel
        /// count is 0 or less. Every other ID is available.
        /// </summary>
        private bool IsTVSouceAvailable(string tileInstansID)
        {
            if (tileInstansID == "TV")
            {
                if (Common.NumOfViews == 2)
                {
                    FSLogger.Info("[MVP] doesn't support TV on AddView");
                    return false;
                }

                return (Singleton<TVServiceManager>.GetInstance().GetRFChannelCount() <= 0) ? false : true;
            }
            return true;
        }

        /**
         * @brief GetCurrentTileSourceType method
         * @pre none
         * @post none
         * @param tileInstansID
         * @return none
         */
        private string GetCurrentTileSourceType(string tileInstansID)
        {
            // Takes the part before the first '/', then maps "TVPLUS" to "TV" and anything
            // containing "USBCAM" to "USBCAM". For example "USBCAM1" becomes "USBCAM".
            string sourceType = tileInstansID.Split('/').First();
            /** Configuring the SourceType value. */
            if (sourceType == "TVPLUS")
            {
                sourceType = "TV";
            }
            else if (sourceType.Contains("USBCAM"))
            {
                sourceType = "USBCAM";
            }
            return sourceType;
        }

        /**
         * @brief IsTvViewerSourceType method
         * @pre none
         * @post none
         * @param topAppSourceTypeList
         * @param sourceType
         * @return none
         */
        private bool IsTvViewerSourceType(List<string> topAppSourceTypeList, string sourceType)
        {
            // Applies only when the tile type contains a tv-viewer prefix. Except returns the
            // distinct check entries missing from the digit-stripped top list, so a smaller count
            // means at least one is present. Top list [HDMI2] becomes [HDMI] and leaves 6 of 7
            // entries, so the result is true. Any tv-viewer tile then hides when any tv-viewer
            // source is on top.
            try
            {
                /** Exclusion from TopApp list */
                if (SourceTypeCheckList.Where(type => sourceType.Contains(type)).Count() > 0)
                {
                    var result = SourceTypeCheckList.Except(RemoveDigitFromList(topAppSourceTypeList));
                    if (SourceTypeCheckList.Count() != result.Count())
                    {
                        FSLogger.Info("[MVP] [" + sourceType + "] tv-viewer source is in TopAppList.");
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                FSLogger.Info("[MVP] JArray Parsing Error!!");
                return false;
            }
        }

        /**
         * @brief IsTvViewerSub1SourceType method
         * @pre none
         * @post none
         * @param topAppSourceTypeList
         * @param sourceType
         * @return none
         */
        private bool IsTvViewerSub1SourceType(List<string> topAppSourceTypeList, string sourceType)
        {
            try
            {
                /** Exclusion from TopApp list */
                if (TVViewerSub1SourceTypes.Where(type => sourceType.Contains(type)).Count() > 0)
                {
                    var result = TVViewerSub1SourceTypes.Except(RemoveDigitFromList(topAppSourceTypeList));
                    if (TVViewerSub1SourceTypes.Count() != result.Count())
                    {
                        FSLogger.Info("[MVP] [" + sourceType + "] tv-viewer-sub source is in TopAppList.");
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                FSLogger.Info("[MVP] JArray Parsing Error!!");
                return false;
            }
        }

        /**
         * @brief RemoveDigitFromList method
         * @pre none
         * @post none
         * @param inputList
         * @return none
         */
        private List<string> RemoveDigitFromList(List<string> inputList)
        {
            // Removes every digit anywhere in the string, so "HDMI12" becomes "HDMI". Values
            // without digits, such as "USB_C", are unchanged.
            return inputList.Select(input => Regex.Replace(input, @"\d", "")).ToList();
        }

        private List<string> GetTopAppIDList(string changedValue)
        {
            List<string> topAppIDList;

            // The value must not be null, because Trim is called before the try block. The
            // visibility entry points replace null with an empty string before they get here.
            if (changedValue.Trim().Equals(string.Empty))
            {
                FSLogger.Info("[MVP] GetTopAppIDList changedList is Empty!!");
                topAppIDList = new List<string>();
                return topAppIDList;
            }

            try
            {
                List<string> appIDList = JObject.Parse(changedValue)["topapplist"].Select(
                        p => (string)p.SelectToken("AppId")
                    ).ToList();
                // Only empty-string IDs are removed; blank app entries such as a source-only slot
                // carry "" for AppId.
                appIDList.RemoveAll(x => x == "");
                return appIDList;
            }
            catch
            {
                FSLogger.Info("[MVP] Parsing Error!!");
                topAppIDList = new List<string>();
                return topAppIDList;
            }
        }

        /**
         * @brief GetSourceTypeList method
         * @pre none
         * @post none
         * @param changedValue
         * @return none
         */
        private List<string> GetSourceTypeList(string changedValue)
        {
            List<string> sourceTypeList;

            // Like GetTopAppIDList, empty input returns an empty list, and any parse exception
            // also does.
            if (changedValue.Trim().Equals(string.Empty))
            {
                FSLogger.Info("[MVP] GetSourceTypeList changedList is Empty!!");
                sourceTypeList = new List<string>();
                return sourceTypeList;
            }

            try
            {
                List<string> rawSourceList = JObject.Parse(changedValue)["topapplist"].Select(
                        p => (string)p.SelectToken("SourceType")
                    ).ToList();
                rawSourceList.RemoveAll(x => x == "");
                // Normalizes each source type to the tile format: "TVPLUS" becomes "TV", and an
                // entry containing "DISPLAY_PORT" loses its underscores. The value is then cut at
                // the first '/'. For example "DISPLAY_PORT1/x" becomes "DISPLAYPORT1".
                for (int i = 0; i < rawSourceList.Count; i++)
                {
                    if (rawSourceList[i] == "TVPLUS")
                    {
                        rawSourceList[i] = "TV";
                    }
                    else if (rawSourceList[i].Contains("DISPLAY_PORT"))
                    {
                        rawSourceList[i] = rawSourceList[i].Replace("_", "");
                    }

                    rawSourceList[i] = rawSourceList[i].Split('/').First();
                }
                return rawSourceList;
            }
            catch
            {
                FSLogger.Info("[MVP] Parsing Error!!");
                sourceTypeList = new List<string>();
                return sourceTypeList;
            }
        }

        /**
         * @brief RequestCoordinateGroupTitle method
         * @pre none
         * @post none
         * @return none
         */
        private void RequestCoordinateGroupTitle()
        {
            FSLogger.Error("[MVP] RequestCoordinateGroupTitle!");
            if (Common.IsEdenPreviewSupport)
            {
                // Same gate as inside CoordinateGroupTitle, which checks it again before doing
                // anything.
                CoordinateGroupTitle();
            }
        }

        /**
         * @brief CoordinateGroupTitle method
         * @pre none
         * @post none
         * @return none
         */
        private void CoordinateGroupTitle()
        {
            if (!Common.IsEdenPreviewSupport)
            {
                return;
            }

            // Nothing is retitled unless Common.CheckPrecondition returns true.
            if (!Common.CheckPrecondition())
            {
                return;
            }

            List<Component> layers = ChildAll();
            if (layers == null || layers.Count == 0)
            {
                FSLogger.Error("[MVP] No Child!!!");
                return;
            }
            FSLogger.Error("[MVP] Coordinate Group Title!");

            // A layer counts only if it is visible, is not in SkipGroupComponentID, and has at
            // least one visible child. This way an empty visible layer cannot take the title.
            List<Component> visibleLayers = layers.Where(comp => comp.Visible && !SkipGroupComponentID.Contains(comp.ClassID)).ToList();
            if (visibleLayers.Count == 0)
            {
                FSLogger.Error("[MVP] No Visible Child!!!");
                return;
            }

            /** Put visible layer in firstVisibles or restVisibles and Make sure the visible group children also visible */
            List<Component> firstVisibleGroupLayerList = new List<Component>();
            List<Component> restVisibleGroupLayerList = new List<Component>();
            foreach (Component layer in visibleLayers)
            {
                List<Component> children = layer.ChildAll();
                if (children == null || children.Count == 0)
                {
                    FSLogger.Error("[MVP] No Child!!!");
                    continue;
                }

                /** Make sure the current group children is visible */
                List<Component> visibleChildren = children.Where(compChild => compChild.Visible).ToList();
                if (visibleChildren.Count == 0)
                {
                    FSLogger.Error("[MVP] No Visible Child!!!");
                    continue;
                }

                /** First visible group */
                if (FirstGroupCompontID.Contains(layer.ClassID))
                {
                    FSLogger.Error("[MVP] 1st-Visible:[" + layer.ID + "]");
                    firstVisibleGroupLayerList.Add(layer);
                }
                /** Other visible groups */
                else
                {
                    FSLogger.Error("[MVP] 2nd-Visible:[" + layer.ID + "]");
                    restVisibleGroupLayerList.Add(layer);
                }
            }

            /** Show title first visible layer and hide other layers */
            foreach (Component layer in firstVisibleGroupLayerList)
            {
                if (firstVisibleGroupLayerList.IndexOf(layer) == 0)
                {
                    ChangeGroupTitle(layer, ResourceMultiScreen.Text(ResourceMultiScreen.PreviewType.TXT_SOURCE));
                }
                else
                {
                    ChangeGroupTitle(layer, string.Empty);
                }
            }
        }

        /**
         * @brief ChangeGroupTitle method
         * @pre none
         * @post none
         * @param comp
         * @param title
         * @return none
         */
        private void ChangeGroupTitle(Component comp, string title)
        {
            // Rewrites the "title" field in the current element's UI JSON and redraws only when
            // the text differs, so repeated coordination causes no extra UpdateItem. A missing
            // element does nothing, and an unparsable JSON or missing title is logged and ignored.
            try
            {
                Element e = comp.CurrentElement;
                if (e != null)
                {
                    JObject parsedElement = JObject.Parse(e.UIJson);
                    if (!parsedElement["title"].ToString().Equals(title))
                    {
                        parsedElement["title"] = title;
                        e.UIJson = parsedElement.ToString();
                        comp.UpdateItem();
                    }
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error("Exception: " + exception.Message);
                return;
            }
        }

        /**
         * @brief ParseTopAppList method
         * @pre none
         * @post none
         * @param changedValue
         * @param topAppList
         * @param totalCount
         * @param videoCount
         * @param state
         * @return none
         */
        private bool ParseTopAppList(string changedValue, out List<MultiScreenTopApp> topAppList, out int totalCount,
            out int videoCount, out string state)
        {
            // With multiview off it returns true with 0 counts and null list and state, which
            // callers treat as an empty screen. Otherwise it reads state and entries. Any parse
            // exception returns false with the same empty outputs.
            if (Common.IsMultiViewOff())
            {
                FSLogger.Error("[MVP] MV Off");
                topAppList = null;
                totalCount = 0;
                videoCount = 0;
                state = null;
                return true;
            }

            bool ret = false;
            try
            {
                JObject parsedObject = JObject.Parse(changedValue);
                state = parsedObject["state"].ToString();
                topAppList = parsedObject["topapplist"].Select(
                    p => new MultiScreenTopApp
                    {
                        ScreenPosition = (string)p["ScreenPosition"],
                        AppId = (string)p["AppId"],
                        StoreId = (string)p["StoreId"],
                        SourceType = (string)p["SourceType"],
                        ZoneContentType = (string)p["ZoneContentType"],
                    }).ToList();
                List<string> graphicAppList;
                Singleton<SupportedAppManager>.GetInstance().GetSupportedGraphicAppList(out graphicAppList);
                // An entry counts as video when its AppId is non-empty and its StoreId is not a
                // graphic app, or when its zone content type is "Mobile". For example, entries
                // (AppId "a", graphic StoreId), (AppId "tv", StoreId ""), and (AppId "", "Mobile")
                // give a total of 3 and a video count of 2.
                List<MultiScreenTopApp> videoTopAppList = topAppList.Where(
                    item => (!(string.IsNullOrEmpty(item.AppId) || graphicAppList.Contains(item.StoreId)) || item.ZoneContentType.Equals("Mobile"))).ToList();
                totalCount = topAppList.Count;
                videoCount = videoTopAppList.Count;

                ret = true;
                FSLogger.Error($"[MVP] [{state}] TopAppList - Total:{totalCount} Video:{videoCount}");
            }
            catch
            {
                FSLogger.Error("[MVP] Parsing Error!!");
                topAppList = null;
                totalCount = 0;
                videoCount = 0;
                state = null;
            }
            return ret;
        }

        /**
         * @brief StartTimer method
         * @pre none
         * @post none
         * @return none
         */
        private bool StartTimer()
        {
            // The post-increment allows RETRY_COUNT (10) attempts. Each attempt creates the timer
            // once or restarts it. An eleventh attempt stops and deletes the timer and resets the
            // count through StopTimer, so the next failure starts a fresh round. Any successful
            // visibility pass also calls StopTimer.
            if (retry++ < RETRY_COUNT)
            {
                FSLogger.Error($"[MVP] Retry : {retry}");
                if (timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(RETRY_TIMEOUT);
                    timer.SetHandler(this);
                }
                else
                {
                    timer.Stop();
                }
                timer.Start();
                return true;
            }

            StopTimer();
            return false;
        }

        /**
         * @brief StopTimer method
         * @pre none
         * @post none
         * @return none
         */
        private void StopTimer()
        {
            FSLogger.Error("[MVP] ");
            // Resetting retry here gives each successful pass a full retry budget again.
            retry = 0;
            if (timer != null)
            {
                timer.Stop();
                timer.Delete();
                timer = null;
            }
        }

        /**
         * @brief OnTimer method
         * @pre none
         * @post none
         * @return none
         */
        public bool OnTimer()
        {
            FSLogger.Error("[MVP] OnTimer");
            // The refresh runs through the parallel thread helper, with RETRY_TIMEOUT passed as
            // its last argument. If the layers are still missing, the visibility handlers call
            // StartTimer again, so attempts chain until children appear or the count runs out.
            FSParallelThread.Task(o =>
            {
                FSLogger.Error("[MVP] call UpdateMultiviewPreviewItems().");
                UpdateMultiviewPreviewItems();
                return null;
            }, null, false, RETRY_TIMEOUT);
            return true;
        }

        /**
         * @brief Gets RetryForSource method
         * @pre none
         * @post none
         * @return none
         */
        private bool RetryForSource
        {
            // True at start and for fewer than 10 units of FSLogger.CurrentUTC after construction.
            // Once false it stays false, because the elapsed check only runs while the flag is
            // still true. With startTime 1000 it reads 4 at 1004 (true) and 12 at 1012 (false for
            // good).
            get
            {
                if (retryForSource)
                {
                    int elapsed = FSLogger.CurrentUTC() - startTime;
                    retryForSource = elapsed < 10;
                    FSLogger.Error($"[MVP] RetryForSource:[{retryForSource}] Elapsed:[{elapsed}]");
                }
                return retryForSource;
            }
        }

        /// <summary>
        /// The result depends only on the entry point setting and SOSConfig.IsHomeInFull; appID is
        /// only logged. An empty entry point or home-in-full returns true, and otherwise only
        /// "false" in any case returns true. A read exception returns false. A non-empty value is
        /// cached lowercased in entryPoint first.
        /// </summary>
        private bool IsNotSupportMVApp(string appID)
        {
            try
            {
                string entryPointValue = Vconf.GetString("memory/multiview/entry_point");
                if (string.IsNullOrEmpty(entryPointValue))
                {
                    return true;
                }
                FSLogger.Error("[MVP] appID:[" + appID + "] [memory/multiview/entry_point]:" + entryPointValue);
                entryPoint = entryPointValue.ToLowerInvariant();
                /** HomeinFull case entry_point : "" */
                if (SOSConfig.IsHomeInFull)
                {
                    return true;
                }
                return entryPointValue.ToLowerInvariant().Equals("false");
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get memory/multiview/entry_point. error:[" + e.Message + "]");
            }
            return false;
        }

        /** Private Member Variables */
        private class MultiScreenTopApp
        {
            /// <summary>
            /// One entry of the top app list, filled by ParseTopAppList from the keys
            /// FullScreenAppData writes.
            /// </summary>
            public string ScreenPosition { get; set; } = null;
            public string AppId { get; set; } = null;
            public string StoreId { get; set; } = null;
            public string SourceType { get; set; } = null;
            public string ZoneContentType { get; set; } = null;
        }

        /// <summary>
        /// Set from Common in InitializePreviewEvent and compared in the mango_register case of
        /// OnChange.
        /// </summary>
        bool isAndroidServiceProviderPass = false;
        /// <summary>
        /// The last sorted supported app list. It starts empty, so the first non-empty list seen
        /// counts as a change and reloads all groups.
        /// </summary>
        List<string> oldAppIDs = new List<string>();

        /** Timer */
        private int retry = 0;
        /// <summary>
        /// Created on the first StartTimer and deleted by StopTimer. Null means no retry is
        /// pending.
        /// </summary>
        private CSTimer timer = null;

        /** Life time */
        private int startTime = FSLogger.CurrentUTC();
        /// <summary>
        /// Latched to false by RetryForSource once startTime is far enough in the past.
        /// </summary>
        private bool retryForSource = true;
        /// <summary>
        /// Passed both to GetTimer and as the last argument of the parallel task in OnTimer.
        /// </summary>
        private const int RETRY_TIMEOUT = 5000;
        /// <summary>
        /// Maximum number of consecutive StartTimer attempts before the timer is dropped and the
        /// count reset.
        /// </summary>
        private const int RETRY_COUNT = 10;
        private const int RETRY_FOR_SOURCE_TIMEOUT = 10;

        /** Last read multiview entry point */
        private string entryPoint = string.Empty;
    }
}
