/*
 * Defines the "s/system.layer" component, built the same way as the app layer. Its cache always
 * reports success with no child items, and its single element publishes a fixed config JSON as its
 * UI description. The constructor wires the control to the cache, creates the element and makes it
 * current. Alloc returns a new instance.
 */
using Com.Quavilor.TV.Home.Art;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Home.Art
{
    public class CompSystemLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[0];
            return true;
        }
    }

    public class SystemLayerElement : Element
    {
        public SystemLayerElement(Entity parent, string json = null) : base(parent, json)
        {
            FSLogger.ErrorC($"UpdateItem: parent={parent?.ID}, json: {json}");
        }

        public override void Update()
        {
            var o = new JObject();
            o.Add("title", "Business Process (Art)");
            o.Add("type", "Config");
            o.Add("hide_priority", "window");

            UIJson = o.ToString();
        }
    }

    public class CompSystemLayer : Component
    {
        public static readonly string CLASS_ID = "s/system.layer";

        public CompSystemLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // This cache is built without a component argument, unlike the first-screen cache, and
            // its GetItems always returns an empty array.
            m_control = new ComponentControl(this, new CompSystemLayerCache());
            Elements = new Element[] { new SystemLayerElement(this) };
            CurrentElement = Elements[0];
        }

        public static new Component Alloc(Component parent, string instanceId)
        {
            return new CompSystemLayer(parent, instanceId);
        }
    }
}
