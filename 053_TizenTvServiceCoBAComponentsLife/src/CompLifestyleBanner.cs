/*
 * Defines the banner category component, whose control uses a cache yielding one banner layer id
 * for each data child. It has a single element describing the row, made current. Alloc constructs
 * it, and the constructor logs the instance id.
 */
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleBanner : Component
    {
        public static readonly string CLASS_ID = "d/art.category.banner";

        public CompLifestyleBanner(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleBannerCache(this));
            Elements = new Element[] { new CompLifestyleBannerElement(this) };
            CurrentElement = Elements[0];
            FSLogger.ErrorC ("LifestyleBanner  instanceId : %s1", instanceId);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleBanner(parent, instanceId);
        }
    }
}
