using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>The source layer's element: the source preview layer (the multi-screen layer's own title under the multi screen).</summary>
    public class CompSourceLayerElement : Element
    {
        public CompSourceLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            UIJson = ResourceSource.SourcePreviewLayer();
            if (CompSourceMultiviewCommon.HasSupportFeature((Parent as Tizen.TV.Service.CoBA.Core.Component)?.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER))
            {
                var json = Newtonsoft.Json.Linq.JObject.Parse(UIJson);
                json["title"] = ResourceSource.GetMSSourceLayerTitle();
                UIJson = json.ToString();
            }
        }
    }
}
