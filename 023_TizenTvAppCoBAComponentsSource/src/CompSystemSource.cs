/*
 * Defines the system source component, whose control always lists one child, CompSource. Its
 * single element builds the system layer JSON for the configured soft keyboard type and then
 * overrides several properties. The lifecycle overrides only log and defer to the base class.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using ResourceSource = Tizen.Tv.App.CoBA.Components.Source.ResourceSource;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSystemSourceCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompSource.CLASS_ID };
            return true;
        }
    }

    public class CompSystemSourceElement : Element
    {
        public CompSystemSourceElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Reads the IME config value, builds the system layer, then overwrites title, focused_icon
        /// and type and adds keep_view. Unlike the layer elements, this method does not catch parse
        /// errors, and JObject.Add throws if the layer JSON already has a keep_view property.
        /// </summary>
        public override void Update()
        {
            int typeOfSoftKeyboard;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.Common_IME, out typeOfSoftKeyboard);
            this.UIJson = ResourceSource.SystemLayer(typeOfSoftKeyboard);

            JObject json = JObject.Parse(this.UIJson);
            json["title"] = "Connect";
            // The icon path is the resource base path joined with a fixed file name.
            json["focused_icon"] = ResourceSource.BasePath() + "home_i_icon_system_connect.svg";
            json["type"] = "SysSingleLayer";
            json.Add("keep_view", true);
            this.UIJson = json.ToString();
        }
    }

    public class CompSystemSource : Component
    {
        public static readonly string CLASS_ID = "s/systemsource";

        public CompSystemSource(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSystemSourceCache());

            // Elements
            Elements = new Element[] { new CompSystemSourceElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSystemSource(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.DebugC("");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.DebugC("");
            base.OnPrepare();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.DebugC("%s1 Selected", ID);
        }
    }
}
