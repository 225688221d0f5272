/*
 * Registers six view plugin types with a version manager. Each is added under its class id, with
 * its allocator wrapped in an agent together with the value 1, and with its description text. A
 * failed registration is only logged, and the remaining registrations still run.
 */
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory
    {
        /// <summary>
        /// Entries are added straight into the caller's manager; the ref parameter is never
        /// reassigned here.
        /// </summary>
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.Info("Add ViewPlugin factory");
            if (!vvm.Add(VPMVPresetView.CLASS_ID, new ViewPluginAgent(VPMVPresetView.Alloc, 1), VPMVPresetView.DOXYGEN))
            {
                FSLogger.Error("Add VPMVRecommendedView failed");
            }
            if (!vvm.Add(VPMVMMOView.CLASS_ID, new ViewPluginAgent(VPMVMMOView.Alloc, 1), VPMVMMOView.DOXYGEN))
            {
                FSLogger.Error("Add VPMVMMOView failed");
            }
            if (!vvm.Add(VPMVSavedView.CLASS_ID, new ViewPluginAgent(VPMVSavedView.Alloc, 1), VPMVSavedView.DOXYGEN))
            {
                FSLogger.Error("Add VPMVSavedView failed");
            }
            if (!vvm.Add(VPMVSavedVerticalView.CLASS_ID, new ViewPluginAgent(VPMVSavedVerticalView.Alloc, 1), VPMVSavedVerticalView.DOXYGEN))
            {
                FSLogger.Error("Add VPMVSavedVerticalView failed");
            }
            if (!vvm.Add(VPMVAddAppSourceView.CLASS_ID, new ViewPluginAgent(VPMVAddAppSourceView.Alloc, 1), VPMVAddAppSourceView.DOXYGEN))
            {
                FSLogger.Error("Add VPMVAddAppSourceView failed");
            }
            if (!vvm.Add(VPMVSetupPreview.CLASS_ID, new ViewPluginAgent(VPMVSetupPreview.Alloc, 1), VPMVSetupPreview.DOXYGEN))
            {
                FSLogger.Error("Add VPMVSetupPreview failed");
            }
            // Returns true whatever the individual Add calls reported, so callers cannot detect
            // failed registrations from the result.
            return true;
        }
    }
}
