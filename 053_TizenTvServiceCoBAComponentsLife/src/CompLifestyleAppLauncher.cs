/*
 * Builds the top-level app launcher component from one element describing the row and a control
 * whose cache lists the child layers. It watches child events and passes a child reported as
 * DeletingSelected to OnChildSelected.
 */
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleAppLauncher : Component
    {
        public static readonly string CLASS_ID = "d/art.apps.launcher";
        
        public CompLifestyleAppLauncher(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleAppLauncherCache(this));
            Elements = new Element[] { new CompLifestyleAppLauncherElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleAppLauncher(parent, instanceId);
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            // Base handling of the event runs before the log and before the DeletingSelected
            // check, so any base processing is finished before OnChildSelected is called.
            base.OnChildEvent(type, comp);
            FSLogger.DebugC("%s1, %s2", FSLogger.GetEnumName(type), comp.ID);
            if(type == ChildEvent.DeletingSelected)
            {
                OnChildSelected(comp);
            }
        }

        private void OnChildSelected(Component comp)
        {
        }
    }
}
