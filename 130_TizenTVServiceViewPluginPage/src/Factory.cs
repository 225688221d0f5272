/*
 * Registers this plugin's one page type, VPPConScreenMediaPage, as version 1 with no doxygen text
 * in the version manager passed by reference. A rejected add is only logged, and GetViewPlugin
 * returns true either way.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public sealed class Factory : IViewPluginFactory
    {
        public bool GetViewPlugin(ref ViewPluginPageVersionManager vvm)
        {
            FSLogger.Debug("Add Work Page ViewPlugin Pages");
            AddViewPlugin(ref vvm, VPPConScreenMediaPage.CLASS_ID, null, 1, VPPConScreenMediaPage.Alloc);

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
