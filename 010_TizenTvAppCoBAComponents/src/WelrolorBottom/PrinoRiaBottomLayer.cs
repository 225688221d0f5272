/*
 * Defines the layer component beneath the WelrolorBottom root, rendered as a ButtonPreviewLayer;
 * its cache lists the bottom-bar buttons to create as PrinoRiaBottomItem children.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.Tv.App.CoBA.Components.DHCategory;

namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    public class PrinoRiaBottomLayer : Component
    {
        public const string CLASS_ID = "s/welrolor.bottom.layer";
        
        public PrinoRiaBottomLayer(Component parent, string instanceId)
                : base(parent, CLASS_ID, instanceId)
        {
            this.Elements = new Element[] { new WelrolorBottomLayerElement(this) };
            this.CurrentElement = this.Elements[0];

            m_control = new ComponentControl(this, new WelrolorBottomLayerCache());

        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new PrinoRiaBottomLayer(parent, instanceId);
        }
    }

    public class WelrolorBottomLayerCache : ComponentCache
    {
        public WelrolorBottomLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<string> lists = new List<string>();

            // Only the UP button is listed, so a LOCK item and its settings path are never created
            // through this cache; adding a button means adding another ComponentID entry with an
            // instance id that PrinoRiaBottomItem handles.
            lists.Add(Component.ComponentID(PrinoRiaBottomItem.CLASS_ID, "UP"));
            items = lists.ToArray();
            return true;
        }
    }
}
