/*
 * Defines the layer that holds the launcher's edit entry. Its control uses a cache yielding only
 * the edit component id, and its single element, set as current, describes the section. Alloc
 * constructs it.
 */
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherEditLayer : Component
    {
        public static readonly string CLASS_ID = "d/art.apps.launcher.edit.layer";

        public CompLifestyleAppLauncherEditLayer(Component parent, string instanceId)
           : base(parent, CLASS_ID, instanceId)
        {
            // Unlike the other caches here, this cache is built without a component argument.
            m_control = new ComponentControl(this, new CompLifestyleAppLauncherEditLayerCache());
            Elements = new Element[] { new CompLifestyleAppLauncherEditLayerElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleAppLauncherEditLayer(parent, instanceId);
        }
    }
}
