/*
 * Builds this element's UI JSON from the multiview resource data and adds an "extension" object
 * with a fixed layer type and style. If the resource text can't be parsed or extended, the error
 * is logged and the resource text is returned unchanged.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	/// <summary>
	/// "s/multiscreen.launcher" component element class
	/// </summary>
	internal class CompMultiScreenLauncherElement : Element
	{
		public CompMultiScreenLauncherElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = UIData();
        }

        private string UIData()
        {
            var resource = new ResourceMultiScreen();
            string ret = resource.Data(ResourceMultiScreen.UIType.MULTIVIEW, "");

            try
            {
                // Add tag
                JObject parsing = JObject.Parse(ret);
                JObject ext = new JObject();
                ext.Add("layer_type", "systemlist");
                ext.Add("layer_style", "systemlist03");
                // JObject.Add throws if the resource JSON already has an "extension" property; the
                // catch then returns the untouched resource text.
                parsing.Add("extension", ext);

                ret = parsing.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
            return ret;
        }
    }
}
