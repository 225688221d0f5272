/*
 * Registers view plugins with the version manager and picks the set by the PConScreen work mode.
 * In work mode it adds the round device tile, the work-mode top banner and the round test tile.
 * Otherwise it adds the TV top banner. The custom TV tile and the edit view are added in both
 * cases.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory
        : IViewPluginFactory
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.Debug("Add Work Tile ViewPlugin");
            // Called before workMode is read below, so the branch sees whatever state this call
            // leaves.
            ResourcePConScreen.CheckWorkMode(false);
            if (!vvm.Add(VPCustomTVTile.CLASS_ID, new ViewPluginAgent(VPCustomTVTile.Alloc), VPTileView.DOXYGEN))
            {
                FSLogger.Error("Add " + VPCustomTVTile.CLASS_ID + " failed");
            }
            if (ResourcePConScreen.workMode)
            {
                if (!vvm.Add(VPCustomRoundDeviceTile.CLASS_ID, new ViewPluginAgent(VPCustomRoundDeviceTile.Alloc), VPTileView.DOXYGEN))
                {
                    FSLogger.Error("Add " + VPCustomRoundDeviceTile.CLASS_ID + " failed");
                }
                if (!vvm.Add(VPTopBannerWorkmode.CLASS_ID, new ViewPluginAgent(VPTopBannerWorkmode.Alloc), VPTopBannerWorkmode.DOXYGEN_TOPBANNER_WORKMODE))
                {
                    FSLogger.Error("Add " + VPTopBannerWorkmode.CLASS_ID + " failed");
                }
                if (!vvm.Add(VPCustomTVTileRoundTest.CLASS_ID, new ViewPluginAgent(VPCustomTVTileRoundTest.Alloc), VPTileView.DOXYGEN))
                {
                    FSLogger.Error("Add " + VPCustomTVTileRoundTest.CLASS_ID + " failed");
                }
            }
            else
            {
                if (!vvm.Add(VPTopBannerTV.CLASS_ID, new ViewPluginAgent(VPTopBannerTV.Alloc), VPTopBannerTV.DOXYGEN_TOPBANNER_TV))
                {
                    FSLogger.Error("Add " + VPTopBannerTV.CLASS_ID + " failed");
                }
            }
            if(!vvm.Add(VPPConScreenEditView.CLASS_ID, new ViewPluginAgent(VPPConScreenEditView.Alloc), VPPConScreenEditView.DOXYGEN))
            {
                FSLogger.Error("Add " + VPPConScreenEditView.CLASS_ID + " failed");
            }

            // The result does not depend on the Add calls, because failures only reach the error
            // log.
            return true;
        }

        void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            if (!vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                FSLogger.Error("Add " + classID + " failed");

            }

            FSLogger.Error($"Add :{classID}, version :{version} Pass");
        }

    }
}
