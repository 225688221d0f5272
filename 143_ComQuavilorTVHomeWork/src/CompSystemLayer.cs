// Written for home.work (143), which holds no CompSystemLayer of its own: modelled on the game home's
// (140) CompSystemLayer, with the work category and package in place of the game's.
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Com.Quavilor.TV.Home.Work
{
    /// <summary>
    ///  s/system.layer
    /// </summary>
    public class CompSystemLayerCache : ComponentCache
    {
        /// <summary>
        /// Always return blank items
        /// </summary>
        /// <param name="items">blank</param>
        /// <returns>true</returns>
        public override bool GetItems(out string[] items)
        {
            // An empty array rather than null, so callers can iterate the result without a null
            // check.
            items = new string[0];
            return true;
        }

    }

    /// <summary>
    /// Business System layer entity
    /// </summary>
    public class SystemLayerElement : Element
    {
        public SystemLayerElement(Entity parent, string json = null)
            : base(parent, json)
        {
            FSLogger.ErrorC("UpdateItem: parent=%s1, json: %s2", parent?.ID, json);
        }

        /// <summary>
        /// Update UIJson
        /// </summary>
        public override void Update()
        {
            // The UI description is fixed, so every call produces the same JSON string.
            JObject jo = new JObject();
            jo.Add("title", "HomeWork Business");
            jo.Add("type",  "Config");
            jo.Add("hide_priority", "window");
            this.UIJson = jo.ToString();
        }
    }


    /// <summary>
    /// Business System Layer Component
    /// </summary>
    public class CompSystemLayer : Component
    {
        /// <summary>
        /// Registered class ID, also passed to the base constructor; other code finds this
        /// component by it.
        /// </summary>
        public static readonly string CLASS_ID = "s/system.layer";


        public CompSystemLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSystemLayerCache());
            this.Elements = new Element[]{
                new SystemLayerElement(this),
            };
            // The single element is the current one; Elements must stay non-empty or this index
            // throws.
            this.CurrentElement = this.Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSystemLayer( parent,  instanceId);
        }
    }
}
