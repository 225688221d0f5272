/*
 * Registers lifestyle UI components with the service's component version manager and then loads
 * three resource assemblies into the default assembly load context. GetComponents always adds the
 * home component. Outside sidebar mode it also adds a shared set of content and setting
 * components, plus one of two further sets chosen by the product's lifestyle type: an art-content
 * set or a routine, third-party and app-launcher set. Each registration pairs a class id with a
 * ComponentAgent built from that component's Alloc method and a number. The flagLoadResource field
 * lets later calls skip assembly loading once all three loads have succeeded.
 */
using System;
using System.Runtime.Loader;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Factory of component fof SCoBA service
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        #region member variable
        /// <summary>
        /// Becomes true only when all three assembly loads finish without an exception. If any load
        /// throws, it stays false, so the next GetComponents call runs the whole load sequence
        /// again from the first assembly.
        /// </summary>
        private bool flagLoadResource = false;
        #endregion
        #region SCoBA IComponentFactory
        /// <summary>
        /// Called during SCoBA service intialize.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            // The home component is registered before the sidebar check, so in sidebar mode it is
            // the only component added. It is also the only one given the number 2 rather than 1.
            cvm.Add(CompLifeStyleHome.CLASS_ID, new ComponentAgent(CompLifeStyleHome.Alloc, 2));
            // When sidebar mode is on, every registration below is skipped, but LoadResources
            // still runs afterwards.
            if(!CommonUtil.IsSidebarMode)
            {
                // The components from here through SettingReset are registered for every lifestyle
                // type once sidebar mode is off.
                cvm.Add(CompLifestyleBanner.CLASS_ID, new ComponentAgent(CompLifestyleBanner.Alloc, 1));
                cvm.Add(CompLifestyleBannerLayer.CLASS_ID, new ComponentAgent(CompLifestyleBannerLayer.Alloc, 1));
                cvm.Add(CompLifestyleBannerTile.CLASS_ID, new ComponentAgent(CompLifestyleBannerTile.Alloc, 1));
                cvm.Add(CompLifestyleContent.CLASS_ID, new ComponentAgent(CompLifestyleContent.Alloc, 1));
                cvm.Add(CompLifestyleLocalContent.CLASS_ID, new ComponentAgent(CompLifestyleLocalContent.Alloc, 1));
                cvm.Add(CompLifestyleContentLayer.CLASS_ID, new ComponentAgent(CompLifestyleContentLayer.Alloc, 1));
                cvm.Add(CompLifestyleContentPreview.CLASS_ID, new ComponentAgent(CompLifestyleContentPreview.Alloc, 1));
                cvm.Add(CompLifestyleArtPreview.CLASS_ID, new ComponentAgent(CompLifestyleArtPreview.Alloc, 1));
                cvm.Add(CompLifestyleHowToContent.CLASS_ID, new ComponentAgent(CompLifestyleHowToContent.Alloc, 1));
                cvm.Add(SettingLauncher.CLASS_ID, new ComponentAgent(SettingLauncher.Alloc, 1));
                cvm.Add(SettingLayer.CLASS_ID, new ComponentAgent(SettingLayer.Alloc, 1));
                cvm.Add(SettingWhatIs.CLASS_ID, new ComponentAgent(SettingWhatIs.Alloc, 1));
                cvm.Add(SettingResetPhotos.CLASS_ID, new ComponentAgent(SettingResetPhotos.Alloc, 1));
                cvm.Add(SettingReset.CLASS_ID, new ComponentAgent(SettingReset.Alloc, 1));
                // Only an exact match with ArtContent selects the art set; any other LifeStyleType
                // value falls through to the else branch.
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == Tizen.TV.Service.LifestyleHome.Util.LifeStyleTypes.ArtContent)
                {
                    // These components, including the frame, mediator, sleep-option and art-effect
                    // entries, are registered only for the ArtContent lifestyle type.
                    cvm.Add(CompLifestyleDynamicThumb.CLASS_ID, new ComponentAgent(CompLifestyleDynamicThumb.Alloc, 1));
                    cvm.Add(CompLifestyleDynamicThumbLayer.CLASS_ID, new ComponentAgent(CompLifestyleDynamicThumbLayer.Alloc, 1));
                    cvm.Add(CompLifestyleDynamicThumbTile.CLASS_ID, new ComponentAgent(CompLifestyleDynamicThumbTile.Alloc, 1));
                    cvm.Add(CompLifestyleFrame.CLASS_ID, new ComponentAgent(CompLifestyleFrame.Alloc, 1));
                    cvm.Add(CompLifestyleFrameLayer.CLASS_ID, new ComponentAgent(CompLifestyleFrameLayer.Alloc, 1));
                    cvm.Add(CompLifestylePopular.CLASS_ID, new ComponentAgent(CompLifestylePopular.Alloc, 1));
                    cvm.Add(CompLifestyleMyPage.CLASS_ID, new ComponentAgent(CompLifestyleMyPage.Alloc, 1));
                    cvm.Add(CompLifestyleComplimentary.CLASS_ID, new ComponentAgent(CompLifestyleComplimentary.Alloc, 1));
                    cvm.Add(CompLifestyleFolder.CLASS_ID, new ComponentAgent(CompLifestyleFolder.Alloc, 1));
                    cvm.Add(CompLifestyleArtistAll.CLASS_ID, new ComponentAgent(CompLifestyleArtistAll.Alloc, 1));
                    cvm.Add(CompLifestyleMyAlbumContent.CLASS_ID, new ComponentAgent(CompLifestyleMyAlbumContent.Alloc, 1));
                    cvm.Add(CompLifestyleRecentAllContentLayer.CLASS_ID, new ComponentAgent(CompLifestyleRecentAllContentLayer.Alloc, 1));
                    cvm.Add(CompLifestyleDisplayAll.CLASS_ID, new ComponentAgent(CompLifestyleDisplayAll.Alloc, 1));
                    cvm.Add(CompLifestyleFrameDisplayAllLayer.CLASS_ID, new ComponentAgent(CompLifestyleFrameDisplayAllLayer.Alloc, 1));
                    cvm.Add(SettingSleepOption.CLASS_ID, new ComponentAgent(SettingSleepOption.Alloc, 1));
                    cvm.Add(SettingArtEffect.CLASS_ID, new ComponentAgent(SettingArtEffect.Alloc, 1));
                    cvm.Add(CompLifestyleMediator.CLASS_ID, new ComponentAgent(CompLifestyleMediator.Alloc, 1));
                    cvm.Add(CompLifestyleMediatorLayer.CLASS_ID, new ComponentAgent(CompLifestyleMediatorLayer.Alloc, 1));
                    cvm.Add(CompLifestyleMediatorTile.CLASS_ID, new ComponentAgent(CompLifestyleMediatorTile.Alloc, 1));
                }
                else
                {
                    // This set, including content routine, third-party, app launcher,
                    // auto-brightness and off-timer entries, is registered only when the lifestyle
                    // type is not ArtContent.
                    cvm.Add(CompLifestyleContentRoutine.CLASS_ID, new ComponentAgent(CompLifestyleContentRoutine.Alloc, 1));
                    cvm.Add(CompLifestyleContentRoutineLayer.CLASS_ID, new ComponentAgent(CompLifestyleContentRoutineLayer.Alloc, 1));
                    cvm.Add(CompLifestyleContentRoutinePreview.CLASS_ID, new ComponentAgent(CompLifestyleContentRoutinePreview.Alloc, 1));
                    cvm.Add(CompLifestyle3rdParty.CLASS_ID, new ComponentAgent(CompLifestyle3rdParty.Alloc, 1));
                    cvm.Add(CompLifestyle3rdPartyLayer.CLASS_ID, new ComponentAgent(CompLifestyle3rdPartyLayer.Alloc, 1));
                    cvm.Add(CompLifestyle3rdPartyTile.CLASS_ID, new ComponentAgent(CompLifestyle3rdPartyTile.Alloc, 1));
                    cvm.Add(CompLifestyleAppLauncher.CLASS_ID, new ComponentAgent(CompLifestyleAppLauncher.Alloc, 1));
                    cvm.Add(CompLifestyleAppLauncherLayer.CLASS_ID, new ComponentAgent(CompLifestyleAppLauncherLayer.Alloc, 1));
                    cvm.Add(CompLifestyleAppLauncherEditLayer.CLASS_ID, new ComponentAgent(CompLifestyleAppLauncherEditLayer.Alloc, 1));
                    cvm.Add(CompLifestyleAppLauncherEdit.CLASS_ID, new ComponentAgent(CompLifestyleAppLauncherEdit.Alloc, 1));
                    cvm.Add(SettingAutoBright.CLASS_ID, new ComponentAgent(SettingAutoBright.Alloc, 1));
                    cvm.Add(SettingOffTimer.CLASS_ID, new ComponentAgent(SettingOffTimer.Alloc, 1));
                }
            }
            // Resource loading happens after registration whatever the mode or lifestyle type. The
            // method returns true even if loading failed, because LoadResources catches and logs
            // its own exceptions.
            LoadResources();
            return true;
        }

        /// <summary>
        /// This method is used to Load the resource
        /// </summary>
        private void LoadResources()
        {
            // Stops repeat loading once an earlier call has completed all three loads.
            if (flagLoadResource)
            {
                FSLogger.DebugC("Already loaded");
                return;
            }
            try
            {
                FSLogger.DebugC("LoadResources");
                // The three paths are built by plain string concatenation, so BASE_PATH must
                // already end with a directory separator for the file names to resolve correctly.
                string basePath = ResourceHelper.BASE_PATH;
                string resourceDLLPath = basePath + "ResourceArt.dll";
                FSLogger.DebugC("Load resource dll path : %s1", resourceDLLPath);
                // The loads run in a fixed order: ResourceArt.dll, then WelriTro.dll, then
                // CoBAArtCommonUtil.dll. If one throws, the remaining assemblies are not attempted
                // in this call.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(resourceDLLPath);
                string textResourceDLLPath = basePath + "WelriTro.dll";
                FSLogger.DebugC("Load textresource dll path : %s1", textResourceDLLPath);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(textResourceDLLPath);
                string commonUtilDLLPath = basePath + "CoBAArtCommonUtil.dll";
                FSLogger.DebugC("Load commonUtilDLLPath dll path : %s1", commonUtilDLLPath);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(commonUtilDLLPath);
                // Set only after the third load returns, which is what makes a partial failure
                // retryable on the next call.
                flagLoadResource = true;
                FSLogger.DebugC("Resource load done");
            }
            catch (Exception e)
            {
                // Only the exception message is logged and the exception is swallowed. The caller
                // cannot tell that loading failed, and flagLoadResource remains false.
                FSLogger.ErrorC(e.Message);
            }
        }
        #endregion
    }
}
