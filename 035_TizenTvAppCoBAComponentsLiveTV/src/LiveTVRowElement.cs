using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    // The live-TV row's element. It stands in 013/src/LiveTV/CompLiveTVRow.cs beside 013's shorter
    // CompLiveTVRow; that file is left out of the build (this part's fuller CompLiveTVRow is
    // built), so the element is built from here.
    public class LiveTVRowElement : Element
    {
        public LiveTVRowElement(Entity parent) : base(parent)
        {
        }
        public override void Update()
        {
            // The title comes from the preview layer text, and the extension marks the row as a
            // list layer in the onnow01 style.
            var json = JObject.FromObject(new
            {
                title = ResourcePreviewLayer.Text(ResourcePreviewLayer.TextType.OnNowTitle),
                extension = JObject.FromObject(new{
                    layer_type = "list",
                    layer_style = "onnow01"
                })

            });

            UIJson = json.ToString();
        }
    }
}
