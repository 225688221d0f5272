/*
 * Defines the top-level multiview-mobile component and its single element. The constructor wires a
 * ComponentControl to CompMVMobileList, which supplies the child item ids. It creates one element,
 * makes it current, and the element fixes its UI JSON at construction.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    internal class CompMVMobile : Component
    {
        public static readonly string CLASS_ID = "s/mvmobile";

        /// <summary>
        /// Factory registers this component's static Alloc, which is called with the parent and
        /// instance id.
        /// </summary>
        public CompMVMobile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.CheckTime("Init CompMVMobile");
            m_control = new ComponentControl(this, new CompMVMobileList(this));
            Elements = new Element[] { new CompMVMobileElement(this, null) };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.CheckTime("Alloc");
            return new CompMVMobile(parent, instanceId);
        }
    }

    internal class CompMVMobileElement : Element
    {
        public CompMVMobileElement(Entity parent, string json = null) : base(parent, json)
        {
            FSLogger.Info("Construct CompMVMobileElement");
            // Update runs in the constructor, so UIJson holds the title JSON as soon as the
            // element exists.
            Update();
        }

        public override void Update()
        {
            JObject uiJson = new JObject
            {
                { "title", "View Mobile" }
            };
            UIJson = uiJson.ToString();
        }
    }
}
