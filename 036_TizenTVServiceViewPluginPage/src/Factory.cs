using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Registers the home's page classes of this DLL with the host's page plug-in system (the
    /// page manager finds a page by the page tile's type).
    /// </summary>
    public sealed class Factory : IViewPluginFactory
    {
        public bool GetViewPlugin(ref ViewPluginPageVersionManager vvm)
        {
            FSLogger.Debug("Add Edenview Page ViewPlugin Pages");
            AddViewPlugin(ref vvm, VPMediaPage.CLASS_ID, null, 1, VPMediaPage.Alloc);
            AddViewPlugin(ref vvm, VPContentPage.CLASS_ID, null, 1, VPContentPage.Alloc);
            AddViewPlugin(ref vvm, VPMenuPage.CLASS_ID, null, 1, VPMenuPage.Alloc);
            AddViewPlugin(ref vvm, VPSettingPage.CLASS_ID, null, 1, VPSettingPage.Alloc);
            return true;
        }

        void AddViewPlugin(ref ViewPluginPageVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            if (!vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                FSLogger.Error("Add " + classID + " failed");
            }
        }
    }
}
