/*
 * Defines the component for class ID "s/system.layer", built like the app layer: a cache that
 * lists nothing, paired with a ComponentControl, and a single element set as current. Update on
 * that element replaces its UI JSON with a fixed object holding a title, type "Config" and hide
 * priority "window".
 */
namespace Com.Quavilor.TV.Home.Media {
    using System;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    public class MediaSystemLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // Reports success with zero items, so callers get an empty array rather than null.
            items = new string[0];
            return true;
        }
    }

    public class SystemLayerElement : Element
    {
        public SystemLayerElement(Entity parent, String json = null) : base(parent, json)
        {
            FSLogger.ErrorC("UpdateItem: parent=%s1, json: %s2", parent?.ID, json);
        }

        public override void Update()
        {
            JObject appInfo = new JObject
            {
                { "title", "Home Media Business" },
                { "type", "Config" },
                { "hide_priority", "window"}
            };

            this.UIJson = appInfo.ToString();
        }
    }

    public class MediaSystemLayer : Component
    {
        public static readonly string CLASS_ID = "s/system.layer";

        public MediaSystemLayer (Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new MediaSystemLayerCache());
            Elements = new Element[1] { new SystemLayerElement(this) };
            // The element array holds one entry, so CurrentElement is that entry from construction
            // on.
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new MediaSystemLayer(parent, instanceId);
        }
    }
}
