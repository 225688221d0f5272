/*
 * Defines the connect layer: a component with one element and a ComponentControl whose cache, also
 * kept in layerList, always lists one fixed child class ID. The element's Update loads the source
 * preview layer JSON and then clears its title when the element has a parent.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using ResourceSource = Tizen.Tv.App.CoBA.Components.Source.ResourceSource;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceConnectLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.connectlayer";
        private CompSourceConnectLayerList layerList = null;

        public CompSourceConnectLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Elements
            Elements = new Element[] { new CompSourceConnectLayerElement(this) };
            CurrentElement = Elements[0];

            // container
            m_control = new ComponentControl(this, layerList = new CompSourceConnectLayerList());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceConnectLayer(parent, instanceId);
        }
    }

    public class CompSourceConnectLayerElement : Element
    {
        public CompSourceConnectLayerElement(Entity parent) : base(parent, null)
        {
        }
        /// <summary>
        /// The preview JSON must be loaded before UpdateDefaultLayer parses and edits it, or the
        /// edit would act on stale JSON.
        /// </summary>
        public override void Update()
        {
            this.UIJson = ResourceSource.SourcePreviewLayer();

            UpdateDefaultLayer();
        }

        /// <summary>
        /// Does nothing when Parent is null. Otherwise it sets the JSON title property to null
        /// rather than removing it, then reserializes. On a parse failure the error is logged and
        /// UIJson keeps the unmodified preview JSON.
        /// </summary>
        private void UpdateDefaultLayer()
        {
            if (this.Parent != null)
            {
                try
                {
                    Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(this.UIJson);
                    json["title"] = null;
                    this.UIJson = json.ToString();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", e.Message);
                }
            }
        }
    }

    public class CompSourceConnectLayerList : ComponentCache
    {
        private Dictionary<string, string> itemList = new Dictionary<string, string>();

        public CompSourceConnectLayerList() : base()
        {

        }

        /// <summary>
        /// Returns a new single-item array on every call, with the same ID regardless of device
        /// flags.
        /// </summary>
        public override bool GetItems(out String[] items)
        {
            items = new String[] { "s/connect.layer.smartthings" };

            return true;
        }
    }
}
