/*
 * Builds the top banner setup layer as a page component whose single TopBannerLayerElement is also
 * its current element. Its control is created with a new TopBannerLayerCache, and layerList keeps
 * a reference to that same cache.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.Rdm;
    using Tizen.TV.Service.ViewPlugin.Page;
    using Tizen.Tv.App.CoBA.Components.PConScreen;
    using Tizen.Applications;

    public class TopBannerLayer : Component
    {
        /// <summary>
        /// Class id passed to the base Component; Alloc is the factory that constructs the layer
        /// with it.
        /// </summary>
        public static readonly string CLASS_ID = "d/pconscreen.topbanner.setuplayer";
        private TopBannerLayerCache layerList = null;

        public TopBannerLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[yyj] topbanner layer created");
            Elements = new Element[] {
                new TopBannerLayerElement(this),
            };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, layerList = new TopBannerLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new TopBannerLayer(parent, instanceId);
        }
     }
}
