/*
 * Top of the mediator row. The component always has one child, the mediator layer, and its element
 * renders a row JSON styled by Util.SetFrameMediatorStyleData. CompHomeCache adds this row only
 * when mediator text is present.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleMediator : Component
    {
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleMediator(parent, instanceId);
        }

        public static readonly string CLASS_ID = "d/art.mediator";

        public CompLifestyleMediator(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleMediatorCache(this));
            Elements = new Element[] { new CompLifestyleMediatorElement(this) };
            CurrentElement = Elements[0];
        }
    }

    internal class CompLifestyleMediatorCache : ComponentCache
    {
        public CompLifestyleMediatorCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            // The child list never depends on data: it is always the single mediator layer class
            // ID, with no instance part.
            items = new string[] { CompLifestyleMediatorLayer.CLASS_ID };

            return true;
        }
    }

    internal class CompLifestyleMediatorElement : Element
    {
        public CompLifestyleMediatorElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // Only the instance ID is logged; the row carries no title of its own, just the style
            // extension.
            FSLogger.DebugC("CompLifestyleInfoElement  instanceId : %s1", Parent.InstanceID);
            UIJsonRow json = ResourceRow.Data();
            Util.SetFrameMediatorStyleData(json.extension);
           
            UIJson = json.ToString();
        }
    }
}
