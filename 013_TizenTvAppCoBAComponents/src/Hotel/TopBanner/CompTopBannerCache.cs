/*
 * Supplies the single child class ID for a top banner component, chosen by its banner type.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;


namespace Tizen.Tv.App.CoBA.Components.Hotel.TopBanner
{
    public class CompTopBannerCache : ComponentCache
    {
        private CompTopBanner topbanner;

        /// <summary>
        /// The component must be a CompTopBanner; otherwise topbanner is null and GetItems throws.
        /// </summary>
        public CompTopBannerCache(Component component) : base(component)
        {
            topbanner = component as CompTopBanner;
        }

        public override bool GetItems(out string[] items)
        {
            // Setup yields the setup layer; ADLayer and any other value fall through to the ad
            // layer.
            switch (topbanner.TopBannerType)
            {
                case TopBannerType.Setup:
                    items = new string[] { "d/topbanner.setuplayer" };
                    break;

                case TopBannerType.ADLayer:
                default:
                    items = new string[] { "d/topbanner.adlayer" };
                    break;
            }

            return true;
        }
    }
}
