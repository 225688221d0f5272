/*
 * Registers this assembly's UI components with the component version manager and loads the shared
 * resource assemblies they use. GetComponents is the entry point. It adds the setting components
 * unconditionally, then four feature groups (B2B, BizTV, Smart Monitor, Mobile Connection), each
 * of which returns early unless its platform or config flag is set, so the registered set depends
 * on device configuration. Some class ids appear in more than one group, so enabling several
 * groups offers those ids to the manager more than once. Afterwards it loads the Live TV and Hotel
 * resource assemblies into the default load context, each load guarded by its own instance flag.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    using System;

    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
    using Tizen.Tv.App.CoBA.Components.Hotel;
    using Tizen.Tv.App.CoBA.Components.Hotel.Setup;
    using Tizen.Tv.App.CoBA.Components.HomeSideBar.Search;
    using Tizen.Tv.App.CoBA.Components.Hotel.TopBanner;
    using Tizen.Tv.App.CoBA.Components.LiveTV;
    using Tizen.Tv.App.CoBA.Components.HomeSideBar.SideBarService;
    using Tizen.Tv.App.CoBA.Components.HomeMedia.HomeMediaService;
    using Tizen.Tv.App.CoBA.Components.Hotel.UrlLauncher;
    using Tizen.Tv.App.CoBA.Components.Setting;
    using Tizen.Tv.App.CoBA.Components.Source;   

    /// <summary>
    /// Component factory whose only state is the two resource-load flags; because they are instance
    /// fields, a new Factory instance loads the assemblies again.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// Set only by LoadResources after all three Hotel assemblies load without an exception; if
        /// one throws it stays false, so a later call tries all three again.
        /// </summary>
        private bool isResourceLoaded = false;
        /// <summary>
        /// Live TV counterpart of isResourceLoaded, set by LoadResourcesLiveTV once both of its
        /// assemblies have loaded.
        /// </summary>
        private bool flagLoadResource = false;

        /// <summary>
        /// Always returns true: a failed Add is only logged, and the resource loaders catch their
        /// own exceptions. cvm is taken by ref but never reassigned; components are only added to
        /// it.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            // The setting package's components (011, built in this assembly) have no factory of
            // their own.
            SettingComponents.Add(cvm);

            // Group order decides which group first offers a shared id such as CompSettingLayer,
            // which the B2B, BizTV and Smart Monitor groups all register.
            AddB2BComponents(cvm);

            AddBizTVComponents(cvm);

            AddSmartMonitorComponents(cvm);

            AddMobileConnectionComponents(cvm);

            // Resource assemblies are loaded only after every registration, Live TV first and then
            // Hotel, and on every call that reaches this point.
            LoadResourcesLiveTV();

            LoadResources();

            return true;
        }

        /// <summary>
        /// Adds the mobile connection guide component only when the Hotel config flag
        /// MobileConnectionSupport reads true.
        /// </summary>
        private static void AddMobileConnectionComponents(ComponentVersionManager cvm)
        {
            FSLogger.InfoC("AddMobileConnectionComponents");

            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.MobileConnectionSupport, out bool bUseMobileConnectionGuide);
            if (false == bUseMobileConnectionGuide)
                return;

            FSLogger.InfoC("Add 'Mobile Connection Guide' Components");
            if (false == cvm.Add(Hotel.MobileConnection.CompMobileConnection.CLASS_ID, new ComponentAgent(Hotel.MobileConnection.CompMobileConnection.Alloc)))
            {
                FSLogger.Error("Add HotelComponents.MobileConnection.CompMobileConnection failed");
            }
        }

        /// <summary>
        /// Runs only on a Smart Monitor device. The layer, picture mode, zoom-to-fill and eye saver
        /// components are always added there; the others depend on two config flags.
        /// </summary>
        private static void AddSmartMonitorComponents(ComponentVersionManager cvm)
        {
            FSLogger.InfoC("AddSmartMonitorComponents");

            if (false == FSSystemProperty.IsSmartMonitor)
                return;

            FSLogger.InfoC("Add Smart Monitor Components");
            // Both flags are read before any Add: IsGameScreenMonitor gates the active ambient and
            // USB port components, and UltraWideGameViewSupport gates the wide game view.
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.IsGameScreenMonitor, out bool bUseGameView);
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.UltraWideGameViewSupport, out bool bUseWideGameView);
            if (false == cvm.Add(CompSettingLayer.CLASS_ID, new ComponentAgent(CompSettingLayer.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.Setting.CompSettingLayer failed");
            }

            if (false == cvm.Add(CompSettingPictureMode.CLASS_ID, new ComponentAgent(CompSettingPictureMode.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.Setting.CompSettingPictureMode failed");
            }

            // Wide game view follows its own flag, independent of the game screen flag, so it can
            // be added without the active ambient and USB port components.
            if (bUseWideGameView)
            {
                if (false == cvm.Add(CompWideGameView.CLASS_ID, new ComponentAgent(CompWideGameView.Alloc)))
                {
                    FSLogger.ErrorC("Add HotelComponents.Setting.CompWideGameView failed");
                }
            }

            if (false == cvm.Add(CompZoomToFill.CLASS_ID, new ComponentAgent(CompZoomToFill.Alloc)))
            {
                FSLogger.Error("Add HotelComponents.Setting.CompZoomToFill failed");
            }
            if(false == cvm.Add(CompEyeSaverMode.CLASS_ID, new ComponentAgent(CompEyeSaverMode.Alloc)) ) 
            {
                FSLogger.ErrorC("Add HotelComponents.Setting.CompEyeSaverMode failed");
            }
            // For example, IsGameScreenMonitor true and UltraWideGameViewSupport false yields six
            // components: the four fixed ones plus active ambient and USB port changing setup.
            if (bUseGameView)
            {
                if (false == cvm.Add(CompActiveAmbient.CLASS_ID, new ComponentAgent(CompActiveAmbient.Alloc)))
                {
                    FSLogger.ErrorC("Add HotelComponents.Setting.CompActiveAmbient failed");
                }
                if (false == cvm.Add(CompUSBPortChangingSetup.CLASS_ID, new ComponentAgent(CompUSBPortChangingSetup.Alloc)))
                {
                    FSLogger.ErrorC("Add HotelComponents.Setting.CompUSBPortChangingSetup failed");
                }
            }
        }

        /// <summary>
        /// Runs only when the Hotel config flag BizTVSupport is true. It adds home media, the
        /// setting layer and the on/off timers, two of which the B2B group also adds.
        /// </summary>
        private static void AddBizTVComponents(ComponentVersionManager cvm)
        {
            FSLogger.InfoC("AddBizTVComponents");
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.BizTVSupport, out bool bIsBizTVSupported);
            if (false == bIsBizTVSupported)
                return;

            FSLogger.InfoC("BizTVSupported add Biz TV Components");
            if (false == cvm.Add(CompHomeMediaService.CLASS_ID, new ComponentAgent(CompHomeMediaService.Alloc)))
            {
                FSLogger.ErrorC("Add HomeMediaService.CompHomeMediaService failed");
            }

            if (false == cvm.Add(CompSettingLayer.CLASS_ID, new ComponentAgent(CompSettingLayer.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.Setting.CompSettingLayer failed");
            }

            if (false == cvm.Add(CompHotelSettingOffTimer.CLASS_ID, new ComponentAgent(CompHotelSettingOffTimer.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompHotelSettingOfftimer failed");
            }

            if (false == cvm.Add(CompHotelSettingOnTimer.CLASS_ID, new ComponentAgent(CompHotelSettingOnTimer.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompHotelSettingOnTimer failed");
            }
        }

        /// <summary>
        /// Gated by the FS config flag B2bOptionSupport rather than a Hotel flag. Registers search,
        /// side bar, home media, top banner, live TV, source, setting and, in widget mode 1, URL
        /// launcher components.
        /// </summary>
        private static void AddB2BComponents(ComponentVersionManager cvm)
        {
            FSLogger.InfoC("AddB2BComponents");
            // B2B TV Rebrand Components
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.B2bOptionSupport, out bool bIsB2BOptionSupported);
            if (false == bIsB2BOptionSupported)
                return;

            FSLogger.InfoC("B2bOptionSupport is true. B2BTV components should be loaded.");
            // The returned instance is discarded; the call only makes sure the hotel observer
            // singleton exists before the B2B components are registered.
            Singleton<CompHotelObserver>.GetInstance();
            if (false == cvm.Add(CompSearch.CLASS_ID, new ComponentAgent(CompSearch.Alloc)))
            {
                FSLogger.ErrorC("Add Search.CompSearch failed");
            }
            if (false == cvm.Add(CompSideBarService.CLASS_ID, new ComponentAgent(CompSideBarService.Alloc)))
            {
                FSLogger.ErrorC("Add SideBarService.CompSideBarService failed");
            }

            if (false == cvm.Add(CompHomeMediaService.CLASS_ID, new ComponentAgent(CompHomeMediaService.Alloc)))
            {
                FSLogger.ErrorC("Add HomeMediaService.CompHomeMediaService failed");
            }

            if (false == cvm.Add(CompTopBanner.CLASS_ID, new ComponentAgent(CompTopBanner.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.TopBanner.CompTopBanner failed");
            }
            if (false == cvm.Add(CompTopBannerSetUpTile.CLASS_ID, new ComponentAgent(CompTopBannerSetUpTile.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.TopBanner.CompTopBannerSetUpTile failed");
            }

            //Live TV
            if (false == cvm.Add("s/livetv.row", new ComponentAgent(CompLiveTVRow.Alloc)))
            {
                FSLogger.ErrorC("Add CompLiveTVRow failed");
            }
            // The live-TV launcher tiles of the media launcher (035): s/livetv@RF, @TVPLUS, @HDMI1 ...
            if (false == cvm.Add(CompLiveTV.CLASS_ID, new ComponentAgent(CompLiveTV.Alloc)))
            {
                FSLogger.ErrorC("Add CompLiveTV failed");
            }
            // The row's children (035): its PIG layers and their recommended and recent tiles.
            if (false == cvm.Add(CompPIGLayer.CLASS_ID, new ComponentAgent(CompPIGLayer.Alloc)))
            {
                FSLogger.ErrorC("Add CompPIGLayer failed");
            }
            if (false == cvm.Add(CompPIGRecommended.CLASS_ID, new ComponentAgent(CompPIGRecommended.Alloc)))
            {
                FSLogger.ErrorC("Add CompPIGRecommended failed");
            }
            if (false == cvm.Add(CompPIGRecent.CLASS_ID, new ComponentAgent(CompPIGRecent.Alloc)))
            {
                FSLogger.ErrorC("Add CompPIGRecent failed");
            }

            // Registered under a literal id instead of a CLASS_ID constant, so the key must match
            // the string the consumer requests exactly.
            if (false == cvm.Add("s/setup.layer.preview", new ComponentAgent(CompHotelSetupPreview.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.Setup.CompHotelSetupPreview failed");
            }

            if (false == cvm.Add(CompSourceConnectionGuide.CLASS_ID, new ComponentAgent(CompSourceConnectionGuide.Alloc)))
            {
                FSLogger.ErrorC("Add Source.CompSourceConnectionGuide failed");
            }

            if (false == cvm.Add(CompSourceUniversalRemote.CLASS_ID, new ComponentAgent(CompSourceUniversalRemote.Alloc)))
            {
                FSLogger.ErrorC("Add Source.CompSourceUniversalRemote failed");
            }

            if (false == cvm.Add(CompSettingLayer.CLASS_ID, new ComponentAgent(CompSettingLayer.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.Setting.CompSettingLayer failed");
            }

            if (false == cvm.Add(CompSettingPictureMode.CLASS_ID, new ComponentAgent(CompSettingPictureMode.Alloc)))
            {
                FSLogger.ErrorC("Add HotelComponents.Setting.CompSettingPictureMode failed");
            }

            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.UseSoundCTVSetup, out bool useSoundCTVSetup);
            // When UseSoundCTVSetup is true, the sound mode, sound output and Bluetooth device
            // list components are not registered here at all, as the log in the else branch says.
            if (false == useSoundCTVSetup)
            {
                if (false == cvm.Add(CompSettingSoundMode.CLASS_ID, new ComponentAgent(CompSettingSoundMode.Alloc)))
                {
                    FSLogger.ErrorC("Add Setting.CompSettingSoundMode failed");
                }

                if (false == cvm.Add(CompSettingSoundOutput.CLASS_ID, new ComponentAgent(CompSettingSoundOutput.Alloc)))
                {
                    FSLogger.ErrorC("Add Setting.CompSettingSoundOutput failed");
                }

                if (false == cvm.Add(CompSettingBTDeviceList.CLASS_ID, new ComponentAgent(CompSettingBTDeviceList.Alloc)))
                {
                    FSLogger.Error("Add Setting.CompSettingBTDeviceList failed");
                }
            }
            else
            {
                FSLogger.Info("CTV CompSettingSoundMode & CompSettingSoundOutput will be loaded");
            }
            if (false == cvm.Add(CompSettingSleepTimer.CLASS_ID, new ComponentAgent(CompSettingSleepTimer.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompSettingSleepTimer failed");
            }

            if (false == cvm.Add(CompHotelSettingLanguage.CLASS_ID, new ComponentAgent(CompHotelSettingLanguage.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompHotelSettingLanguage failed");
            }

            if (false == cvm.Add(CompHotelSettingAlarm.CLASS_ID, new ComponentAgent(CompHotelSettingAlarm.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompHotelSettingAlarm failed");
            }

            if (false == cvm.Add(CompSettingPictureSetup.CLASS_ID, new ComponentAgent(CompSettingPictureSetup.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompSettingPictureSetup failed");
            }

            if (false == cvm.Add(CompSettingPictureSize.CLASS_ID, new ComponentAgent(CompSettingPictureSize.Alloc)))
            {
                FSLogger.ErrorC("Add Setting.CompSettingPictureSize failed");
            }

            // The int is compared with 1 only; any other value, including whatever val holds if
            // the read fails, leaves the URL launcher unregistered.
            HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.HotelWidgetMode, out int val);
            if (val == 1)
            {
                // The logger uses positional placeholders such as %d1 and %s1 rather than .NET
                // format strings.
                FSLogger.InfoC("HBrowser Mode:  %d1", val);
                if (false == cvm.Add(CompUrlLauncher.CLASS_ID, new ComponentAgent(CompUrlLauncher.Alloc)))
                {
                    FSLogger.ErrorC("Add HotelComponents.UrlLauncher.CompUrlLauncher failed");
                }
            }
        }

        /// <summary>
        /// Loads the Live TV resource logic and text resource assemblies from the Live TV shared
        /// library path, then prepares the Live TV resources. Any load exception is logged and
        /// swallowed, leaving flagLoadResource false.
        /// </summary>
        private void LoadResourcesLiveTV()
        {
            if (true == flagLoadResource)
            {
                FSLogger.DebugC("Already loaded");
                return;
            }
            try
            {
                FSLogger.DebugC("LoadResources");
                string sharedLibPath = LiveTV.Globals.SHARED_LIB_PATH;
                FSLogger.DebugC("Load dll path : %s1 ", sharedLibPath);
                // The path is joined by plain string concatenation, with no separator inserted, so
                // SHARED_LIB_PATH must already end with one.
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedLibPath + LiveTV.Globals.RESOURCE_LOGIC_DLL);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedLibPath + LiveTV.Globals.TEXT_RESOURCE_DLL);

                // Set before LoadResource runs, so a failure inside ResourceLiveTV.Prepare still
                // counts as loaded, and Prepare is not retried by later calls on this factory.
                flagLoadResource = true;

                FSLogger.DebugC("resource load done");
                // Runs only after both assemblies have loaded, because the outer try skips it as
                // soon as either load throws.
                LoadResource();

            }
            catch (global::System.Exception e)
            {
                // do Nothing
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }

        }
        /// <summary>
        /// Wraps ResourceLiveTV.Prepare in its own try so that a failure there is logged separately
        /// and cannot reach the caller's catch block.
        /// </summary>
        private static void LoadResource()
        {
            try
            {
                ResourceLiveTV.Prepare();
            }
            catch (global::System.Exception e)
            {
                // do Nothing
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }

        /// <summary>
        /// Loads three Hotel assemblies in a fixed order: resource logic, widget, text resource. An
        /// exception stops at the failing one, so the earlier ones stay loaded while the flag
        /// remains false.
        /// </summary>
        private void LoadResources()
        {
            if (true == isResourceLoaded)
            {
                FSLogger.DebugC("Already loaded");
                return;
            }
            try
            {
                FSLogger.DebugC("LoadResources");
                string sharedLibPath = Hotel.Globals.SHARED_LIB_PATH;
                // Same concatenation rule as the Live TV path: Hotel.Globals.SHARED_LIB_PATH must
                // end with a separator for each combined path to be valid.
                string path = sharedLibPath + Hotel.Globals.RESOURCE_LOGIC_DLL;

                FSLogger.DebugC("Load dll path : %s1 ", path);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path);

                path = sharedLibPath + Hotel.Globals.WIDGET_DLL;

                FSLogger.DebugC("Load dll path : %s1 ", path);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path);

                path = sharedLibPath + Hotel.Globals.TEXT_RESOURCE_DLL;

                FSLogger.DebugC("Load dll path : %s1 ", path);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path);

                // Reached only when all three loads succeed, so a partial load is retried in full
                // on the next call.
                isResourceLoaded = true;

                FSLogger.DebugC("resource load done");
            }
            catch (global::System.Exception e)
            {
                // The exception is only logged, so GetComponents still returns true with the Hotel
                // resources missing.
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }
    }

}
