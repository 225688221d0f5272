/*
 * Registers this plugin's view classes with a ViewPluginVersionManager. GetViewPlugin calls
 * AddViewPlugin once for each view type, passing that type's CLASS_ID, DOXYGEN text and Alloc
 * delegate. AddViewPlugin wraps the delegate in a ViewPluginAgent tagged with the shared version
 * and adds it under the class ID. A failed add is logged, and registration goes on with the next
 * view.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory
    {
        /// <summary>
        /// Shared by every agent created in AddViewPlugin, so all views registered here carry
        /// version 13.
        /// </summary>
        static readonly int version = 13;
        /// <summary>
        /// Registers 32 view types in a fixed order. It returns true whether or not each add
        /// succeeded, so failures show only in the log. vvm is passed by ref straight through to
        /// AddViewPlugin.
        /// </summary>
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.DebugC("Add Full Edenview ViewPlugin");

            // Every call follows the same pattern, so adding a new view type needs only one more
            // line with its CLASS_ID, DOXYGEN and Alloc.
            AddViewPlugin(ref vvm, VPLauncherImageView.CLASS_ID, VPLauncherImageView.DOXYGEN, VPLauncherImageView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherContentView.CLASS_ID, VPLauncherContentView.DOXYGEN, VPLauncherContentView.Alloc);
            AddViewPlugin(ref vvm, VPSystemEditView.CLASS_ID, VPSystemEditView.DOXYGEN, VPSystemEditView.Alloc);
            AddViewPlugin(ref vvm, VPSetupPreview.CLASS_ID, VPSetupPreview.DOXYGEN, VPSetupPreview.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerImageView.CLASS_ID, VPTopBannerImageView.DOXYGEN, VPTopBannerImageView.Alloc);
            AddViewPlugin(ref vvm, VPHomeImageTextView.CLASS_ID, VPHomeImageTextView.DOXYGEN, VPHomeImageTextView.Alloc);
            AddViewPlugin(ref vvm, VPHomeImageTitleView.CLASS_ID, VPHomeImageTitleView.DOXYGEN, VPHomeImageTitleView.Alloc);
            AddViewPlugin(ref vvm, VPHomeImageView.CLASS_ID, VPHomeImageView.DOXYGEN, VPHomeImageView.Alloc);
            AddViewPlugin(ref vvm, VPHomeInternetImageView.CLASS_ID, VPHomeInternetImageView.DOXYGEN, VPHomeInternetImageView.Alloc);
            AddViewPlugin(ref vvm, VPLiveTVRecommendedChPreview.CLASS_ID, VPLiveTVRecommendedChPreview.DOXYGEN, VPLiveTVRecommendedChPreview.Alloc);
            AddViewPlugin(ref vvm, VPLauncherIconTitleView.CLASS_ID, VPLauncherIconTitleView.DOXYGEN, VPLauncherIconTitleView.Alloc);
            AddViewPlugin(ref vvm, VPHomeSettingIconView.CLASS_ID, VPHomeSettingIconView.DOXYGEN, VPHomeSettingIconView.Alloc);
            AddViewPlugin(ref vvm, VPHomeSettingRoundIconView.CLASS_ID, VPHomeSettingRoundIconView.DOXYGEN, VPHomeSettingRoundIconView.Alloc);
            AddViewPlugin(ref vvm, VPHomeSourceIconView.CLASS_ID, VPHomeSourceIconView.DOXYGEN, VPHomeSourceIconView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherIconView.CLASS_ID, VPLauncherIconView.DOXYGEN, VPLauncherIconView.Alloc);
            AddViewPlugin(ref vvm, VPHomeLiveTVDefaultChView.CLASS_ID, VPHomeLiveTVDefaultChView.DOXYGEN, VPHomeLiveTVDefaultChView.Alloc);
            AddViewPlugin(ref vvm, VPHomeFunctionIconView.CLASS_ID, VPHomeFunctionIconView.DOXYGEN, VPHomeFunctionIconView.Alloc);
            AddViewPlugin(ref vvm, VPButtonView.CLASS_ID, VPButtonView.DOXYGEN, VPButtonView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherEditView.CLASS_ID, VPLauncherEditView.DOXYGEN, VPLauncherEditView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherADView.CLASS_ID, VPLauncherADView.DOXYGEN, VPLauncherADView.Alloc);
            AddViewPlugin(ref vvm, VPPreferenceSetupView.CLASS_ID, VPPreferenceSetupView.DOXYGEN, VPPreferenceSetupView.Alloc);
            AddViewPlugin(ref vvm, VPOnNowSetupView.CLASS_ID, VPOnNowSetupView.DOXYGEN, VPOnNowSetupView.Alloc);
            AddViewPlugin(ref vvm, VPHomeBookMarkView.CLASS_ID, VPHomeBookMarkView.DOXYGEN, VPHomeBookMarkView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherMovableView.CLASS_ID, VPLauncherMovableView.DOXYGEN, VPLauncherMovableView.Alloc);
            AddViewPlugin(ref vvm, VPHomeVideoView.CLASS_ID, VPHomeVideoView.DOXYGEN, VPHomeVideoView.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerSetupView.CLASS_ID, VPTopBannerSetupView.DOXYGEN, VPTopBannerSetupView.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerVideoView.CLASS_ID, VPTopBannerVideoView.DOXYGEN, VPTopBannerVideoView.Alloc);
            AddViewPlugin(ref vvm, VPHomeSystemCardView.CLASS_ID, VPHomeSystemCardView.DOXYGEN, VPHomeSystemCardView.Alloc);
            AddViewPlugin(ref vvm, VPMenuTopPreview.CLASS_ID, VPMenuTopPreview.DOXYGEN, VPMenuTopPreview.Alloc);
            AddViewPlugin(ref vvm, VPVirtualScreenView.CLASS_ID, VPVirtualScreenView.DOXYGEN, VPVirtualScreenView.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerAccountView.CLASS_ID, VPTopBannerAccountView.DOXYGEN, VPTopBannerAccountView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherAccountMessageView.CLASS_ID, VPLauncherAccountMessageView.DOXYGEN, VPLauncherAccountMessageView.Alloc);
            return true;
        }

        /// <summary>
        /// function is the view's allocation delegate. It is not invoked here; it is handed to the
        /// new agent together with the version.
        /// </summary>
        void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, DelegateFork function)
        {
            // When Add returns false, the failure is logged with the class ID and execution
            // continues.
            if (!vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                FSLogger.ErrorC("Add %s1 failed", classID);
            }
            FSLogger.ErrorC("Add :%s1, version :%d1 Pass", classID, version);
        }
    }
}
