/*
 * Registers this plugin's view card types with the view plugin version manager. Each entry maps a
 * class id to a ViewPluginAgent wrapping the card's Alloc delegate, plus a description string.
 * Five cards are registered in every case. The lifestyle type then picks one of two branches. FAST
 * applies the stored preset and adds nine more cards; any other type adds six different cards.
 * Last, the download manager singleton is requested, and the method returns true.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Lifestyle;
using Tizen.TV.Service.LifestyleHome.Util;
using static Tizen.TV.Service.LifestyleHome.Util.TVCommonUtil;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory
    {
        /// <summary>
        /// The manager is passed by ref and only has entries added to it. There is no failure path,
        /// so the caller always receives true.
        /// </summary>
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.Debug("[VPLifestyle] Add ViewPluginMode factory");

            // This card is keyed by a literal string, unlike the others that use their CLASS_ID
            // constant. Renaming its id means editing this string.
            vvm.Add("VPLifestyleContentCard", new ViewPluginAgent(new DelegateFork(VPLifestyleContentCard.Alloc), 2), "This ViewPlugin is for lifestyle Content UI Element");
            vvm.Add(VPLifestyleBGThemeCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleBGThemeCard.Alloc), 2), VPLifestyleBGThemeCard.DOXYGEN);
            vvm.Add(VPLifestyleGuideDesCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleGuideDesCard.Alloc), 2), VPLifestyleGuideDesCard.DOXYGEN);
            vvm.Add(VPLifestyleOptionCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleOptionCard.Alloc), 2), VPLifestyleOptionCard.DOXYGEN);
            vvm.Add(VPLifestyleSettingCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleSettingCard.Alloc), 2), VPLifestyleSettingCard.DOXYGEN);

            // TVLifestyleType comes from the static import of TVCommonUtil. Only the exact FAST
            // value takes the first branch, and every other value takes the else branch.
            if (TVLifestyleType == LifeStyleTypes.FAST)
            {
                // The preset is applied synchronously inside this factory call, before the
                // FAST-only cards are added. This may also trigger a data configuration pass when
                // the network is connected.
                PresetController.RegisterPresets();
                vvm.Add(VPLifestyleComplimentaryCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleComplimentaryCard.Alloc), 2), VPLifestyleComplimentaryCard.DOXYGEN);
                vvm.Add(VPLifestyleMyPageCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleMyPageCard.Alloc), 2), VPLifestyleMyPageCard.DOXYGEN);
                vvm.Add(VPLifestylePopularCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestylePopularCard.Alloc), 2), VPLifestylePopularCard.DOXYGEN);
                vvm.Add(VPLifestyleFolderCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleFolderCard.Alloc), 2), VPLifestyleFolderCard.DOXYGEN);
                vvm.Add(VPLifestyleArtistAllCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleArtistAllCard.Alloc), 2), VPLifestyleArtistAllCard.DOXYGEN);
                vvm.Add(VPLifestyleDisplayAllCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleDisplayAllCard.Alloc), 2), VPLifestyleDisplayAllCard.DOXYGEN);
                vvm.Add(VPLifestyleMediatorCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleMediatorCard.Alloc), 2), VPLifestyleMediatorCard.DOXYGEN);
                vvm.Add(VPLifestyleFrameDynamicTumbsCommonCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleFrameDynamicTumbsCommonCard.Alloc), 2), VPLifestyleFrameDynamicTumbsCommonCard.DOXYGEN);
                vvm.Add(VPLifestyleFrameDynamicTumbsFLCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleFrameDynamicTumbsFLCard.Alloc), 2), VPLifestyleFrameDynamicTumbsFLCard.DOXYGEN);

            }
            else
            {

                // In this branch, none of the FAST cards and no preset registration occur.
                vvm.Add(VPLifestyleNFTCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleNFTCard.Alloc), 2), VPLifestyleNFTCard.DOXYGEN);
                vvm.Add(VPLifestyleBannerTypeOne.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleBannerTypeOne.Alloc), 2), VPLifestyleBannerTypeOne.DOXYGEN);
                vvm.Add(VPLifestyleBannerTypeTwo.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleBannerTypeTwo.Alloc), 2), VPLifestyleBannerTypeTwo.DOXYGEN);
                vvm.Add(VPLifestyleBannerTypeThree.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleBannerTypeThree.Alloc), 2), VPLifestyleBannerTypeThree.DOXYGEN);
                vvm.Add(VPLifestyleBannerTypeFour.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleBannerTypeFour.Alloc), 2), VPLifestyleBannerTypeFour.DOXYGEN);
                // The routine card is the only registration that passes 4 to ViewPluginAgent.
                // Every other card passes 2.
                vvm.Add(VPLifestyleRoutineCard.CLASS_ID, new ViewPluginAgent(new DelegateFork(VPLifestyleRoutineCard.Alloc), 4), VPLifestyleRoutineCard.DOXYGEN);
            }
            // The call is made only for its side effect on the singleton; the returned instance is
            // not kept. It runs after both branches, so it happens for every lifestyle type.
            Singleton<LifestyleDownloadManager>.GetInstance();
            return true;
        }

    }

}
