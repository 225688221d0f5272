/*
 * Supplies the NFT variant of the Ambient FTE pages: the shared ambient background and a fixed
 * list of three page views, with no device-dependent pages. Several strings are format templates
 * whose placeholder is filled with the localized NFT term.
 */
using System.Collections.Generic;

using Com.Quavilor.TV.AmbientFTE.Control;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;
using Com.Quavilor.TV.AmbientFTE.Common;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    /// <summary>
    /// Adds no state of its own and only overrides the two page-building hooks.
    /// </summary>
    class TemplatePagesNFT : TemplatePages
    {
        protected override BackgroundPage CreateBackgroundPage(int numPages)
        {
            // Same ambient background helper as the Luxo template; numPages is passed through
            // unchanged.
            return AmbientBackgroundPage(numPages);
        }

        protected override List<FTEPageView> CreateFTEPages()
        {
            // Built with a collection initializer, so the page order is fixed: two common pages,
            // then a button page whose data sets a Close ButtonLabel alongside a title,
            // description and single picture like the common pages. The first description joins
            // two formatted sentences with a newline character, so that text holds two lines.
            return new List<FTEPageView>()
            {
                new FTEPageViewCommon(new FTEPageDataCommon
                {
                    Title = AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_DIGITAL_CONTENT_CAN,
                    Description = string.Format(AmbientFTETextResources.Resources.TV_SID_HOMELS_MIX_CBOCT_VIRTUAL_ASSET_BUILT_MSG, AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_NFT) + '\n' +
                                  string.Format(AmbientFTETextResources.Resources.TV_SID_HOMELS_MIX_CBOCT_EACH_UNIQUE_DIGITAL_VALUE_MSG, AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_NFT),
                    PicturesURL = new List<string>{ AmbientFTEUtil.GetResourcePath("res/images/NFT/", "lifestyle_fte_nft_p01_01.webp") }
                }),
                new FTEPageViewCommon(new FTEPageDataCommon
                {
                    Title = string.Format(AmbientFTETextResources.Resources.TV_SID_HOMELS_MIX_CBOCT_EXPLORE_VARIOUS_CONTENT, AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_NFT),
                    Description = string.Format(AmbientFTETextResources.Resources.TV_SID_HOMELS_MIX_CBOCT_BROWSE_VARIETY_CONTENT_MSG, AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_NFT),
                    PicturesURL = new List<string>{ AmbientFTEUtil.GetResourcePath("res/images/NFT/", "lifestyle_fte_nft_p02_01.webp") }
                }),
                new FTEPageViewButton(new FTEPageDataButton
                {
                    Title = string.Format(AmbientFTETextResources.Resources.TV_SID_HOMELS_MIX_CBOCT_ENJOY_CONTENT, AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_NFT),
                    Description = AmbientFTETextResources.Resources.TV_SID_HOMELS_CBOCT_FIND_OWN_APPRECIATE_ARTWORK,
                    PicturesURL = new List<string>{ AmbientFTEUtil.GetResourcePath("res/images/NFT/", "lifestyle_fte_nft_p03_01.webp") },
                    ButtonLabel = AmbientFTETextResources.Resources.COM_SID_CLOSE
                })
            };
        }
    }
}
