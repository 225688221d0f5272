/*
 * Defines the root WelrolorBottom component: one WelrolorBottomElement serves as its current
 * element, and its cache names a single PrinoRiaBottomLayer child class; Alloc is the allocator
 * registered in Factory.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    public class PrinoRiaBottom : Component
    {
        public static readonly string CLASS_ID = "s/welrolor.bottom";

        public PrinoRiaBottom(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            this.Elements = new Element[] { new WelrolorBottomElement(this) };
            this.CurrentElement = this.Elements[0];

            m_control = new ComponentControl(this, new WelrolorBottomCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new PrinoRiaBottom(parent, instanceId);
        }
    }

    public class WelrolorBottomCache : ComponentCache
    {
        public WelrolorBottomCache()
        {
        }

        /// <summary>
        /// Supplies the bare layer class id with no instance id, unlike the layer's own cache, and
        /// always reports success.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            // Set buttons
            items = new string[] { PrinoRiaBottomLayer.CLASS_ID };
            return true;
        }
    }
}
