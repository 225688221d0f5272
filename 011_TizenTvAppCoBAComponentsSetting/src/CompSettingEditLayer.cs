/*
 * Defines the edit layer component. Its cache always offers the single CompSettingEdit class ID as
 * the only child item. Its one element builds UI JSON from the edit-layer resource and appends an
 * extension block. The constructor wires the control to that cache, installs the element and makes
 * it current. OnShow and OnPrepare only log before delegating to the base.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingEditLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                CompSettingEdit.CLASS_ID
            };
            return true;
        }
    }
    public class CompSettingEditLayerElement : Element
    {
        public CompSettingEditLayerElement(Entity parent, string json = null) : base(parent, json) { }

        public override void Update()
        {
            UIJson = ResourceEditLayer.Data();
            // JObject.Add throws if the resource JSON already has an "extension" property, so the
            // resource must not define one.
            JObject obj = JObject.Parse(UIJson);
            JObject temp = new JObject();
            temp.Add("dummy_background_colorpreset", "CP_Plane200");
            temp.Add("item_height", 28);
            temp.Add("item_width", 28);
            JObject ext = temp;
            obj.Add("extension", ext);
            UIJson = obj.ToString();

        }
    }
    public class CompSettingEditLayer : Component
    {
        public CompSettingEditLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSettingEditLayerCache());
            Elements = new Element[]
            {
                new CompSettingEditLayerElement(this)
            };
            // Elements holds exactly one element, so index 0 is always valid here.
            CurrentElement = Elements[0];

        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingEditLayer(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.DebugC("CompEditLayer OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.DebugC("CompEditLayer OnPrepare");
            base.OnPrepare();
        }

        public static readonly string CLASS_ID = "s/setting.layer.editlayer";
    }

}
