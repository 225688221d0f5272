/*
 * Builds the UI JSON for a pconscreen layer. It has a title looked up from the parent's instance
 * ID, type "Layer", and an extension object that sets the list layout and its content height.
 */
using Tizen.TV.Service.CoBA.BPI;

using Newtonsoft.Json.Linq;

using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompPConScreenLayerElement : Element
    {
        private string PreviewId { get; set; } = null;

        public CompPConScreenLayerElement(Entity parent) : base(parent, null)
        {
            PreviewId = parent.InstanceID;
        }

        public override void Update()
        {

            JObject parent = new JObject
            {
                { "title", ResourceUtil.GetListTitle(PreviewId) },
                { "type", "Layer"}
            };

            JObject child = new JObject
            {
                { "layer_type", "list" },
                { "content_height", 14 }
            };

            // Work mode adds group-style title settings. After that, the "device" layer becomes an
            // applist, and "communication" or "personal" get content_height 22 instead of 14.
            if (ResourcePConScreen.workMode)
            {
                child["title_color_chip"] = "CC_Basic170";
                child["title_font_size"] = 24;
                child["title_type"] = "group";
            }

            if (PreviewId.Equals("device"))
            {
                child["layer_type"] = "applist";
            }
            if (PreviewId.Equals("communication") || PreviewId.Equals("personal"))
            {
                child["content_height"] = 22;
            }
            parent.Add("extension", child);
            UIJson = parent.ToString();
        }
    }
}
