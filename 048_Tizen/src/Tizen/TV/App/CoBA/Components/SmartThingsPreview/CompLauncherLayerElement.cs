/*
 * A non-focusable element for the launcher layer. Each Update rebuilds its UIJson from the
 * AddLayer UI template supplied by a new ResourceSmartThingsPreview instance.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using ResourceSmartThingsPreview;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    internal class CompLauncherLayerElement : Element
    {
        /// <summary>
        /// Constructor of CompLauncherLayerElement
        /// </summary>
        /// <param name="parent"></param>
        public CompLauncherLayerElement(Entity parent) : base(parent, null)
        {
            PreviewLogger.Entry();
            // Focus is turned off, so this element serves only as layout for the layer.
            Focusable = false;
        }

        /// <summary>
        /// The function is called whenever the Element is updated.
        /// </summary>
        public override void Update()
        {
            PreviewLogger.Entry();
            // The JSON is regenerated on every update rather than cached.
            UIJson = UIData();
        }

        private string UIData()
        {
            ResourceSmartThingsPreview.ResourceSmartThingsPreview rc = new ResourceSmartThingsPreview.ResourceSmartThingsPreview();
            return rc.Data(ResourceSmartThingsPreview.UIType.AddLayer);
        }
    }
}
