/*
 * Builds the top-level first-screen component, class id "s/firstscreen", which loads one child
 * class, "d/pconscreencategory". CSFSCompFirstScreenCache supplies that child id.
 * CSFSFirstScreenElement turns the app title into the JSON that the UI reads. The CSFSFirstScren
 * constructor links the cache to a ComponentControl and makes its single element current. Alloc is
 * the factory that Program registers with the component manager.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.Tv.App.CoBA.Components.PConScreen;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.FirstScreen
{
    public class CSFSCompFirstScreenCache : ComponentCache
    {
        /// <summary>
        /// Returns the child class ids this component loads, as a fixed one-entry array. Returning
        /// true marks items as filled.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[] {
                "d/pconscreencategory"
            };

            return true;
        }
    }

    public class CSFSFirstScreenElement : Element
    {
        public CSFSFirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // A fresh object is built on every call, so UIJson always carries the title that
            // GetAppTitle returns at that moment, with type "Config" and hide_priority "window".
            JObject obj = new JObject();
            obj.Add("title", ResourcePConScreen.GetAppTitle());
            obj.Add("type", "Config");
            obj.Add("hide_priority", "window");

            UIJson = obj.ToString();
        }
    }

    public class CSFSFirstScren : Component
    {
        // First Screen component add component class 정보는 "s/firstscreen" 와 같이 s/ 형식으로 사용한다
        public static readonly string CLASS_ID = "s/firstscreen";

        // Widget을 실제 생성하는 곳 에서 CompFirstScreen instance 생성
        public CSFSFirstScren(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The control takes its child list from CSFSCompFirstScreenCache.GetItems, so this
            // component's only child class is the category component.
            m_control = new ComponentControl(this, new CSFSCompFirstScreenCache());

            // Element 정보 생성후 데이터 전달 객체로 사용
            Elements = new Element[] {
                new CSFSFirstScreenElement(this)
            };
            // Index 0 always exists here, because the array was built with exactly one element
            // just above.
            CurrentElement = Elements[0];
        }

        // WidgetLoader에서 Alloc함수 호출하여 CompFirstScreen instance 생성
        public static Component Alloc(Component parent, string instanceId)
        {
            // Alloc is registered as the factory in Program.BuildConfiguration, so this is how the
            // component manager creates first-screen instances.
            Component inst = new CSFSFirstScren(parent, instanceId);

            return inst;
        }

        // Component가 Show될때 불림
        public override void OnShow()
        {
            FSLogger.Debug("FirstScreen OnShow");

            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("FirstScreen OnPrepare");

            base.OnPrepare();
        }
    }
}
