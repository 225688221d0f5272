/*
 * Layer component for one routine section, created from a child ID by the routine row's cache. Its
 * children come from CompLifestyleContentRoutineLayerCache, and it renders with the shared
 * CompLifestyleLayerElementBase.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleContentRoutineLayer : Component
    {
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleContentRoutineLayer(parent, instanceId);
        }

        public static readonly string CLASS_ID = "d/art.category.routine.layer";

        public CompLifestyleContentRoutineLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleContentRoutineLayerCache(this));
            Elements = new Element[] { new CompLifestyleLayerElementBase(this) };
            // Making the single element current means every update renders through it.
            CurrentElement = Elements[0];
        }
    }
}
