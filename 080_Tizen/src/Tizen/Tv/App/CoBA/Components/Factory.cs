/*
 * Registers the multi screen components with a ComponentVersionManager, each under its CLASS_ID
 * with its Alloc method and a singleton mask. The first seven registrations use
 * SingletonApplication: the main component and the saved, recent and preset layers and tiles. The
 * other thirteen use SingletonTask: apps, contents, content graphic, MMO, autorun, launcher and
 * setup preview. After registering, it loads two shared resource assemblies into the default load
 * context, at most once per Factory instance.
 */
using Tizen.Tv.App.CoBA.Components.CompMultiScreen.UI;
using Tizen.Tv.App.CoBA.Components.MultiScreen;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components {
    public class Factory : IComponentFactory {
        /// <summary>
        /// Set only after both assemblies load, so a failed attempt is retried on the next
        /// GetComponents call on this instance.
        /// </summary>
        private bool flagLoadResource = false;
        /// <summary>
        /// Always returns true, even when loading the resources fails.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm) {
            FSLogger.Info($"[MVP] MultiScreen GetComponents");
            // The mask is cast to int because ComponentAgent takes the SingletonMask value as a
            // number.
            cvm.Add(MultiScreen.CompMultiScreen.CLASS_ID, new ComponentAgent(MultiScreen.CompMultiScreen.Alloc, (int)SingletonMask.SingletonApplication));
            cvm.Add(CompMultiScreenSavedLayer.CLASS_ID, new ComponentAgent(CompMultiScreenSavedLayer.Alloc, (int)SingletonMask.SingletonApplication));
            cvm.Add(CompMultiScreenRecentLayer.CLASS_ID, new ComponentAgent(CompMultiScreenRecentLayer.Alloc, (int)SingletonMask.SingletonApplication));
            cvm.Add(CompMultiScreenPresetLayer.CLASS_ID, new ComponentAgent(CompMultiScreenPresetLayer.Alloc, (int)SingletonMask.SingletonApplication));
            cvm.Add(CompMultiScreenPresetTile.CLASS_ID, new ComponentAgent(CompMultiScreenPresetTile.Alloc, (int)SingletonMask.SingletonApplication));
            cvm.Add(CompMultiScreenSavedTile.CLASS_ID, new ComponentAgent(CompMultiScreenSavedTile.Alloc, (int)SingletonMask.SingletonApplication));
            cvm.Add(CompMultiScreenRecentTile.CLASS_ID, new ComponentAgent(CompMultiScreenRecentTile.Alloc, (int)SingletonMask.SingletonApplication));
            // From here on, components are registered with SingletonTask instead of
            // SingletonApplication.
            cvm.Add(CompMultiScreenAppsLayer.CLASS_ID, new ComponentAgent(CompMultiScreenAppsLayer.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenAppTile.CLASS_ID, new ComponentAgent(CompMultiScreenAppTile.Alloc, (int)SingletonMask.SingletonTask));
			cvm.Add(CompMultiScreenContentsLayer.CLASS_ID, new ComponentAgent(CompMultiScreenContentsLayer.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenContentTile.CLASS_ID, new ComponentAgent(CompMultiScreenContentTile.Alloc, (int)SingletonMask.SingletonTask));
			cvm.Add(CompMultiScreenContentGraphicTile.CLASS_ID, new ComponentAgent(CompMultiScreenContentGraphicTile.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenMMOLayer.CLASS_ID, new ComponentAgent(CompMultiScreenMMOLayer.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenMMOTile.CLASS_ID, new ComponentAgent(CompMultiScreenMMOTile.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenAutorunLayer.CLASS_ID, new ComponentAgent(CompMultiScreenAutorunLayer.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenAutorunTile.CLASS_ID, new ComponentAgent(CompMultiScreenAutorunTile.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenLauncherLayer.CLASS_ID, new ComponentAgent(CompMultiScreenLauncherLayer.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenLauncherTile.CLASS_ID, new ComponentAgent(CompMultiScreenLauncherTile.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenSetupPreviewLayer.CLASS_ID, new ComponentAgent(CompMultiScreenSetupPreviewLayer.Alloc, (int)SingletonMask.SingletonTask));
            cvm.Add(CompMultiScreenSetupPreviewTile.CLASS_ID, new ComponentAgent(CompMultiScreenSetupPreviewTile.Alloc, (int)SingletonMask.SingletonTask));

            // Runs after all registrations, so a loading failure cannot prevent any component from
            // being added.
            LoadResources();
            return true;
        }

        private void LoadResources() {
            if (flagLoadResource == true) {
                return;
            }
            
            try {
                string sharedLib = Globals.SHARED_LIB_PATH;
                // Each path is SHARED_LIB_PATH joined directly to the DLL name with no separator
                // added; the logic DLL loads before the text DLL.
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedLib + Globals.RESOURCE_LOGIC_DLL);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedLib + Globals.TEXT_RESOURCE_DLL);
                flagLoadResource = true;
            } catch (global::System.Exception e) {
                FSLogger.Error($"[MVP] Exception: {e.Message}");
            }
        }
    }
}
