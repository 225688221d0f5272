/*
 * Defines a first-screen component that owns exactly one element and a cache listing three class
 * ids. The constructor creates the component's control with CompFirstScreenCache, then creates the
 * single element and makes it current. Alloc is a factory that returns a new instance. The
 * element's Update builds a JSON object with a localized mode text, a title, a type and a hide
 * priority, and stores the serialized string in UIJson.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core {
    internal class CompFirstScreenCache : ComponentCache {
        /// <summary>
        /// Always succeeds and always returns the same three class ids, in the same order.
        /// </summary>
        public override bool GetItems(out string[] items) {
            items = new string[] {
                ComponentSystemLayerBase.CLASS_ID,
                ComponentAppLayerBase.CLASS_ID,
                "s/service"
            };
            return true;
        }
    }

    internal class CompFirstScreenElement : Element {
        public CompFirstScreenElement(Entity parent, string json = null) : base(parent, json) {
        }

        public override void Update() {
            JObject obj = new JObject();
            obj.Add("mode", ResourceHelper.Text("TV_SID_THEWALL_ENTERTAINMENT"));
            obj.Add("title", "Smart Hub");
            obj.Add("type", "Config");
            obj.Add("hide_priority", "window");
            // UIJson receives the text from JObject.ToString() and is rebuilt from scratch on each
            // Update call.
            UIJson = obj.ToString();
        }
    }

    internal class ComponentFirstScreen : Component {
        public static readonly string CLASS_ID = "s/firstscreen";
        public ComponentFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
            FSLogger.DebugC("Create ComponentFirstScreen");
            m_control = new ComponentControl(this, new CompFirstScreenCache());

            Elements = new Element[] { new CompFirstScreenElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// The new modifier hides the base Alloc, so this factory is used only when it is called
        /// through this class.
        /// </summary>
        public static new Component Alloc(Component parent, string instanceId) {
            return new ComponentFirstScreen(parent, instanceId);
        }

        public override void OnShow() {
            FSLogger.DebugC("FirstScreen OnShow");
            base.OnShow();
        }

        public override void OnPrepare() {
            FSLogger.DebugC("FirstScreen OnPrepare");
            base.OnPrepare();
        }
    }
}
