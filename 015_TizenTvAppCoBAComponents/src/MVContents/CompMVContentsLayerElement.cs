/*
 * Produces the layer's UI JSON: a single title field, built from a localized text resource with "
 * Layer" appended.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System.Globalization;
using Tizen.TV.DownloadableApplications;


namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    public class CompMVContentsLayerElement : Element
    {
        public CompMVContentsLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            // Setting the culture first makes the resource lookup below use the current locale.
            Text.TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            var obj = new JObject();

            obj.Add("title", Text.TextResources.Resources.COM_TEXT_SELECT_CONTENT_P + " Layer");
            var json = obj.ToString();

            this.UIJson = json;
        }
    }
}
