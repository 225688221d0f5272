/*
 * Element whose Update, in work mode only, sets UIJson to the string form of a new JObject with no
 * properties and logs it. Outside work mode, Update leaves UIJson unchanged.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompEditLayerElement : Element
    {
        public CompEditLayerElement(Entity parent, string json = null) : base(parent, json) { }
        public override void Update()
        {
            if (ResourcePConScreen.workMode)
            {
                JObject o = new JObject();

                UIJson = o.ToString();
                FSLogger.Debug("[yyj] CompEditLayer" + UIJson);
            }
        }
    }
}
