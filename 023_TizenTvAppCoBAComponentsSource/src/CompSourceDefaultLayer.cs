/*
 * Defines the default layer, built like the connect layer. Its one element loads the source
 * preview layer JSON in Update and nulls its title, and a ComponentControl with a cache decides
 * the children. The children depend on two runtime checks, connection-guide support and MBR
 * support, so the list may be empty.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using ResourceSource = Tizen.Tv.App.CoBA.Components.Source.ResourceSource;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceDefaultLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.defaultlayer";
        private CompSourceDefaultLayerList layerList = null;

        public CompSourceDefaultLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Elements
            Elements = new Element[] { new CompSourceDefaultLayerElement(this) };
            CurrentElement = Elements[0];

            // container
            m_control = new ComponentControl(this, layerList = new CompSourceDefaultLayerList());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceDefaultLayer(parent, instanceId);
        }
    }

    public class CompSourceDefaultLayerElement : Element
    {
        public CompSourceDefaultLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            this.UIJson = ResourceSource.SourcePreviewLayer();

            UpdateDefaultLayer();
        }

        /// <summary>
        /// Skipped when Parent is null. The title is set to a JSON null, not removed, and a parse
        /// failure leaves UIJson as the unedited preview JSON after logging.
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

    public class CompSourceDefaultLayerList : ComponentCache
    {
        public CompSourceDefaultLayerList() : base()
        {

        }

        /// <summary>
        /// Adds the connection guide when CompSourceCommon reports support, then the universal
        /// remote when SourceManager reports MBR support. With neither, items is an empty array and
        /// the method still returns true.
        /// </summary>
        public override bool GetItems(out String[] items)
        {
            List<string> itemList = new List<string>();
            if (CompSourceCommon.IsConnectionGuideSupported)
            {
                itemList.Add(CompSourceConnectionGuide.CLASS_ID);
            }
            if (SourceManager.GetInstance().IsMbrSupported())
            {
                itemList.Add(CompSourceUniversalRemote.CLASS_ID);
            }

            items = itemList.ToArray();
            return true;
        }
    }
}
