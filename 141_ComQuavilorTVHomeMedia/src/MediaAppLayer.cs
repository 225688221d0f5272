/*
 * Defines the component registered as "s/app.layer". It owns one element and a cache that reports
 * no items. The constructor pairs that cache with a ComponentControl and makes the single element
 * current. Calling Update on the element replaces its UI JSON with a fixed config object.
 */
namespace Com.Quavilor.TV.Home.Media {
    using System;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    public class MediaAppLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // Always reports success with an empty list, so this component names no child items.
            items = new string[0];
            return true;
        }
    }

    public class AppLayerElement : Element
    {
        public AppLayerElement(Entity parent, String json = null) : base(parent, json)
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

    public class MediaAppLayer : Component
    {
        public static readonly string CLASS_ID = "s/app.layer";

        public MediaAppLayer (Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new MediaAppLayerCache());
            // Exactly one element exists, so index 0 is both the only element and the current one.
            Elements = new Element[1] { new AppLayerElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new MediaAppLayer(parent, instanceId);
        }
    }
}
