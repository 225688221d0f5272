/*
 * Chooses which TemplatePages subclass to build from DataManager flags. GetCurrentMode tests art,
 * then NFT, then Luxo in that order, so a device reporting several of them gets the first one.
 * Only when none of these is set does PreparePages split the ambient case, by slideshow-only
 * support first, then lite mode, and otherwise the full page set.
 */
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.AmbientFTE.Data;

namespace Com.Quavilor.TV.AmbientFTE.Control
{
    using static DataManager;

    /// <summary>
    /// A utility class that provide page generation methods
    /// </summary>
    class PagesFactory
    {
        public TemplatePages PreparePages()
        {
            FTEType type = GetCurrentMode();
            if(type == FTEType.ART)
            {
                return new TemplatePagesArt();
            }
            else if (type == FTEType.NFT)
            {
                return new TemplatePagesNFT();
            }
            else if (type == FTEType.LUXO)
            {
                return new TemplatePagesLuxo();
            }
            else
            {
                // If slideshow-only support and lite mode are both true, slideshow-only wins
                // because it is tested first.
                if (IsAmbientSlideshowOnlySupport == true)
                {
                    return new TemplatePagesAmbientQD();
                }
                else if (IsFTELite == true)
                {
                    return new TemplatePagesAmbientLite();
                }
                else
                {
                    return new TemplatePagesAmbientFull();
                }
            }
        }

        private FTEType GetCurrentMode ()
        {
            if(IsSupportArt == true)
            {
                return FTEType.ART;
            }
            else if (IsNFTLaunch == true)
            {
                return FTEType.NFT;
            }
            else if (IsSupportLuxo == true)
            {
                return FTEType.LUXO;
            }

            return FTEType.AMBIENT;
        }
    }
}
