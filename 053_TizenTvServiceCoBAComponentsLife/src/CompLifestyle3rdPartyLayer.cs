/*
 * Defines a component registered under a fixed class id. On construction it gets a control backed
 * by its own cache and a single element, and that element is also made the current element. Alloc
 * is a static factory that only calls the constructor.
 */
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyle3rdPartyLayer : Component
    {    
        public CompLifestyle3rdPartyLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyle3rdPartyLayerCache(this));               
            Elements = new Element[] {new CompLifestyleLayerElementBase(this)};
            // Elements must be filled before this line, because CurrentElement reads index 0.
            CurrentElement = Elements[0];
            FSLogger.ErrorC ("Lifestyle3rdPartyLayer  instanceId : %s1", instanceId);
        }
     
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyle3rdPartyLayer(parent, instanceId);
        }

        public static readonly string CLASS_ID = "d/art.category.3rdparty.layer";
    }
}
