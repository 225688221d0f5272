/*
 * Defines the system settings component. Its cache always lists the single "s/setting" item. Its
 * element builds launcher UI JSON from the TTS user-service config value, then rewrites it as a
 * system single layer kept in view. The constructor wires the control to that cache and installs
 * the element as current. The lifecycle overrides only log around the base calls.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSystemSettingCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[]{ "s/setting" };
            return true;
        }
    }


    public class CompSystemSettingElement : Element
    {
        public CompSystemSettingElement(Entity parent, string json = null) : base(parent, json) { }

        public override void Update()
        {
            
            // ttsUserService goes to ResourceSettingLauncher.Data, the same call
            // SettingLauncherElement makes, so both elements start from the same JSON for a given
            // value.
            FSConfigAdapter.GetInstance().GetConfigInt(IntKey.CONFIG_INT_TTS_USER_SERVICE, out int ttsUserService);
            UIJson = ResourceSettingLauncher.Data(ttsUserService);

            JObject obj = JObject.Parse(UIJson);
            // The indexer replaces any existing "type", whereas Add throws if "keep_view" is
            // already present in the resource JSON.
            obj["type"] = "SysSingleLayer";
            obj.Add("keep_view", true);
            UIJson = obj.ToString();
        }
    }

    public class CompSystemSetting : Component
    {
        public static readonly string CLASS_ID = "s/systemsettings";

        public CompSystemSetting(Component parent, string instanceId)
            : base(parent, Tizen.Tv.App.CoBA.Components.Setting.CompSystemSetting.CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSystemSettingCache());
            Elements = new Element[]
            {
                    new CompSystemSettingElement(this)
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSystemSetting(parent, instanceId);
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
            FSLogger.DebugC("%s1 Selected", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ID);
        }
    }
}
